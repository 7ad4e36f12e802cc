/*
 * Level 5 tutorial steps. After the base class shows a tutorial and IsTutorFalse lets it through,
 * step 0 or step 1 of the current tutorial focuses play on the objects carrying its tags. Every
 * level object is disabled and the tagged ones re-enabled, then the camera moves to the first of
 * them, the arrow is placed and the level starts. Step 1 also adds 200 gold.
 */
using System.Collections.Generic;
using System.Linq;
using MoveCamera;
using Belmera.Utils.Singleton;
using UnityEngine;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_5 : TutorialUI_Base
    {
        [SerializeField]
        private Resource resourceGold;

        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);

            if (IsTutorFalse())
            {
                return;
            }

            // Disabling every object before enabling the tagged ones matters; in the other order
            // the tagged objects would end up disabled too.
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
            {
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

                // First throws when no level object carries the tutorial's tags, so each step
                // needs at least one tagged object.
                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(_levelObjects.First().transform);
                CalculateSetArrowToObject();
                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
            }

            // Repeats the step 0 focusing for the second step's tags before granting gold.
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

                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }

                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(_levelObjects.First().transform);
                CalculateSetArrowToObject();
                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;

                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceGold, 200, false);
            }
        }

    }
}
