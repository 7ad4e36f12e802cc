/*
 * Adds a first tutorial step on top of TutorialUI_Base. The step limits the level to its tagged
 * objects, points arrows at them and, on the second time the step runs, grants a resource.
 */
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_4 : TutorialUI_Base
    {
        /// <summary>
        /// Counts how many times step 0 has run on this component; it starts at 0 and is never
        /// reset.
        /// </summary>
        private int countEntry;
        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);
         
            if (IsTutorFalse()) return;
            
             if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
            {
                _levelObjects.Clear();
                 
                Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
            
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }
                
                // The camera goes to the first tagged object; First throws
                // InvalidOperationException when no object has the tags.
                MoveCamera.ToMoveCamera.Instance.MoveCameraObject(_levelObjects.First().transform, null);
                
                CalculateSetArrowToObject();
                
                Belmera.Game.Level.Level.Instance.Started = true;

                // The bonus fires only when the count equals 2: the first run gives nothing, the
                // second adds 40 of the level config's first on-level resource, and later runs
                // give nothing.
                countEntry++;
                
                if (countEntry == 2)
                {
                    var levelResource = ((PiratesLevelConfig)Belmera.Game.Level.Level.Instance.LevelConfig).OnLevelResources.First();
                    Belmera.Game.Level.Level.Instance.ModifyResourceCount(levelResource.Resource, 40, false);
                }
                
            }
        }
        
    }
}
