/*
 * Builds a comics reader scene from code: an event system, and a canvas with the reader, its text,
 * Next, Back, Exit and Skip buttons, and an exit panel set to load the level map. Both public
 * entry points share the private Populate, which differs only in the comics name that keys the
 * pages.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Resources;
using Level;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Scenes;

namespace Example
{
    // The comics scenes: the reader with its pages and buttons; its exit leads on to the level map.
    public static class ComicsScene
    {
        public static void Populate() => Populate("Comics_1");

        // The warfare comics, shown once before a late level: the scene marks itself as seen.
        public static void PopulateWarfare()
        {
            Populate("Comics_2");
            Add<PersistenResourceFilling>(new GameObject("ComicsSeen"), ("resourceCheckComics", Asset<Resource>("Comics_Warfare")));
        }

        private static void Populate(string comics)
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            GameObject reader = Child("ComicsReader", canvas);
            Text("ComicsText", reader.transform);
            ExitToScenePanel exit = Add<ExitToScenePanel>(Child("ExitToMap", canvas), ("sceneLoading", Scene(Scenes.LevelMap)), ("curveOpen", Linear()), ("curveClose", Linear()));
            Add<ExitToScenePanel>(exit.gameObject, ("_window", Child("ExitToMapPanel", exit.transform)));
            // The manager is created before the buttons because the Next and Back callbacks
            // capture it.
            DialogManager manager = reader.AddComponent<DialogManager>();
            Button exitButton = Button("ComicsExit", reader.transform, exit.LoadingScene);
            // The exit button starts non-interactable; when clicked it calls the exit panel's
            // LoadingScene.
            exitButton.interactable = false;
            // Pages are keyed from the comics name: Comics_1 gives Comics_1_page_1 to
            // Comics_1_page_3.
            Add<DialogManager>(reader, ("buttNext", Button("ComicsNext", reader.transform, () => manager.Buttons(1))),
                ("buttBack", Button("ComicsBack", reader.transform, () => manager.Buttons(-1))), ("buttExit", exitButton),
                ("butLastTextComics", Button("ComicsSkip", reader.transform, () => { })),
                ("listComicsContainer", Enumerable.Range(1, 3).Select(page => Data<ComicsContainer>(("keyLocalization", comics + "_page_" + page))).ToList()));
        }
    }
}
