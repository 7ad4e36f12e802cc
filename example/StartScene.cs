using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The start scene: the screen size manager, which loads the main menu in the background, and the preloader with its loading bar.
    public static class StartScene
    {
        public static void Populate()
        {
            Scenes.Add<ScreenSizeManager>(new GameObject("ScreenSizeManager"), ("sceneMainMenu", Scenes.Scene(Scenes.MainMenu)));
            GameObject preloader = new GameObject("Preloader", typeof(RectTransform));
            Image progress = Scenes.Child("Progress", preloader.transform).AddComponent<Image>();
            Scenes.Add<Preloader>(preloader, ("progress", progress));
        }
    }
}
