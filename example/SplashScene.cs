using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The splash scene: a canvas with the logo image and the splash manager, which then loads the start scene.
    public static class SplashScene
    {
        public static void Populate()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800);
            ((RectTransform)canvas.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 600);
            Image logo = Scenes.Child("Logo", canvas.transform).AddComponent<Image>();
            Scenes.Add<SplashManager>(canvas, ("logo", logo), ("nextSceneToSplash", Scenes.Scene(Scenes.Start)));
        }
    }
}
