/*
 * Level 7 tutorial steps. Start finds the scene's Background, which step 1 hides and HideTutorial
 * shows again while restarting the level. Steps 0 and 2 focus on the objects tagged by the current
 * tutorial: every level object is disabled, the tagged ones re-enabled, the level started, the
 * camera moved to the first tagged object and the arrow placed. Step 2 also adds 200 gold.
 */
using System.Collections.Generic;
using System.Linq;
using MoveCamera;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_7 : TutorialUI_Base
    {
        [SerializeField]
        private Resource resourceGold;

        private Background _background;

        private void Start()
        {
            // Must run before HideTutorial or step 1, which both use _background. The field stays
            // null if the scene has no Background.
            _background = FindObjectOfType<Background>();
        }

        public override void HideTutorial()
        {
            base.HideTutorial();

            _background.gameObject.SetActive(true);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
        }

        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);

            if (IsTutorFalse())
            {
                return;
            }

            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
            {
                // Tagged objects go into _levelObjects. This step needs at least one, because
                // First throws on an empty list.
                _levelObjects.Clear();
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);

                List<LevelObject> levelObjects = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }

                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;

                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(_levelObjects.First().transform);
                CalculateSetArrowToObject();
            }

            // Step 1 leaves every level object disabled and hides the background. It neither
            // starts the level nor moves the camera, and points the arrow at an ItemTasksBuildings
            // instead; it adds 150 gold.
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) &&
                _currentTutorial.CountIndex == 1)
            {
                _levelObjects.Clear();
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection,  ref _levelObjects);

                List<LevelObject> levelObjects = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                // Stays hidden until HideTutorial reactivates it.
                _background.gameObject.SetActive(false);
                CalculateSetArrowToObject<ItemTasksBuildings>();

                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceGold, 150, false);
            }

            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) &&
                _currentTutorial.CountIndex == 2)
            {
                _levelObjects.Clear();
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);

                List<LevelObject> levelObjects = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                // Enabling after the full disable pass keeps the tagged objects active; reversed,
                // they would end up disabled.
                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }

                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;

                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(_levelObjects.First().transform);
                CalculateSetArrowToObject();

                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceGold, 200, false);
            }
        }
    }
}
