/*
 * Battleship tutorial screen. For step 0 it keeps only the tagged level objects enabled and points
 * arrows at them, and for steps 1 and 4 it points arrows at the HP and resource indicators. These
 * steps stop action generation through GenerationActionToGraph.isStopGeneration. Hiding lets
 * generation resume, sets the level Started and re-enables the level objects.
 */
using System.Linq;
using Profile;
using SeaBattle;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Tutorial
{
    public class TutorialUI_BattleShip_0 : TutorialUI_Base
    {
        /// <summary>
        /// Clears the generation stop and sets Started before the base hide; the loop re-enables
        /// level objects even when the base returned early because no tutorial was showing.
        /// </summary>
        public override void HideTutorial()
        {
            GenerationActionToGraph.isStopGeneration = false;
            Belmera.Game.Level.Level.Instance.Started = true;
            base.HideTutorial();
            var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                levelObjects[i].CalculateEnable(true);
            }
        }

        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);

            // Repeats the base check, because the base returns before setting _currentTutorial
            // when the "tutorial" count is 0.
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                               .GetPersistentResourceCount("tutorial") == 0)
            {
                return;
            }

            // After the base call _currentTutorial is tutorial itself, so this step-0 block
            // disables every level object, re-enables only those carrying the tutorial's tags, and
            // gives them arrows that task completion closes.
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
            {
                _levelObjects.Clear();
                Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection,ref _levelObjects);
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }
                CalculateSetArrowToObject();
                
                GenerationActionToGraph.isStopGeneration = true;
                Belmera.Game.Level.Level.Instance.Started = true;
            }

            if (1 == _currentTutorial.CountIndex)
            {
                CalculateSetArrowToObjectUI<TutorIndicatorUI_HP>();
                GenerationActionToGraph.isStopGeneration = true;
            }

            if (4 == _currentTutorial.CountIndex)
            {
                CalculateSetArrowToObjectUI<TutorIndicatorUI_Resource>();
                GenerationActionToGraph.isStopGeneration = true;
            }
        }
    }
}
