/*
 * Level 19 tutorial screen: step 0 enables only the tagged objects, moves the camera to the first
 * of them and adds arrows, as level 13 does, and it also credits 50 gold the second time step 0 is
 * shown.
 */
using System.Linq;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_19 : TutorialUI_Base
    {
        [SerializeField] private Resource resourceGold;

        /// <summary>
        /// Counts the step-0 showings on this instance, starting from 0.
        /// </summary>
        private int _indexOccurrences;
        
        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);
            
            if (IsTutorFalse())
            {
                return;
            }
            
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
                
                MoveCamera.ToMoveCamera.Instance.MoveCameraObject(_levelObjects.First().transform);
                
                CalculateSetArrowToObject();
                Belmera.Game.Level.Level.Instance.Started = true;
                _indexOccurrences++;
                // Only the exact second showing pays: the first leaves the count at 1, the second
                // reaches 2 and adds 50 gold, and a third reaches 3 and adds nothing.
                if (_indexOccurrences == 2)
                {
                    Belmera.Game.Level.Level.Instance.ModifyResourceCount(resourceGold, 50f, false);
                }
            }
        }
    }
}
