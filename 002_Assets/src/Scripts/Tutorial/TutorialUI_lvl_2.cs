/*
 * Adds level-specific tutorial steps on top of TutorialUI_Base. Start trims the level config's
 * restricted tasks to the first two and, when IsTutorFalse is true, adds taskMaize and enables the
 * market close button straight away. ShowTutorial runs the base step first and stops if
 * IsTutorFalse is true. It then chooses a step by CountIndex: 0 puts an arrow on the last tagged
 * object, 1 puts arrows on the building buttons and grants gold, and 2 puts arrows on the market
 * buy UI and disables closing the market. HideTutorial resumes the level and restores the
 * background and close button.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_2 : TutorialUI_Base
    {
        [SerializeField] private Task taskMaize;
        [SerializeField] private Resource resourceGold;

        private CloseMarketTutor _closeMarket;
        private Background _background;
        private LevelConfig _levelConfig;
        
        
        
        private void Start()
        {
            _levelConfig = FindObjectOfType<PiratesLevel>().LevelConfig;
            _background = FindObjectOfType<Background>();
            _closeMarket = FindObjectOfType<CloseMarketTutor>();
            
            // Removes every entry past index 1; i-- keeps i at the same position after a removal.
            // For five tasks, index 2 is removed three times, leaving the first two.
            for (int i = 0; i < _levelConfig.RestrictedTasks.Count; i++)
            {
                if (i > 1)
                {
                    _levelConfig.RestrictedTasks.RemoveAt(i);
                    i--;
                }
                
            }
            
            if (IsTutorFalse())
            {
                _levelConfig.RestrictedTasks.Add(taskMaize);
                _closeMarket.OpenButtonClose(true);
            }
        }
        
        /// <summary>
        /// After the base hide, this resumes the level, shows the background and allows the market
        /// to be closed again, reversing what steps 1 and 2 turned off.
        /// </summary>
        public override void HideTutorial()
        {
             base.HideTutorial();
             
             Belmera.Game.Level.Level.Instance.Started = true;
             
             _background.gameObject.SetActive(true);
             
             _closeMarket.OpenButtonClose(true);
             
             
        }

        protected override void ShowTutorial(Tutorial tutorial)
        {
            base.ShowTutorial(tutorial);
         
            if (IsTutorFalse()) return;
            
             if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
             {
                _levelObjects.Clear();
                 
                Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                
                // Keeps only the last tagged object: walking back from the end removes every other
                // entry, so [x, y, z] becomes [z]. Last throws if no object has the tags.
                LevelObject lastObject = _levelObjects.Last();

                for (int i = _levelObjects.Count - 1; i >= 0; i--)
                 {
                     if (_levelObjects[i] != lastObject)
                     {
                         _levelObjects.Remove(_levelObjects[i]);
                     }  
                     
                 }
                 var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();
                 
                 for (int i = 0; i < levelObjects.Count; i++)
                 {
                     levelObjects[i].CalculateEnable(false);
                 }
                 
                 lastObject.CalculateEnable(true);
                
                CalculateSetArrowToObject();
                
                Belmera.Game.Level.Level.Instance.Started = true;
                
                // taskMaize joins the restricted tasks at this step, or at Start when IsTutorFalse
                // is true.
                _levelConfig.RestrictedTasks.Add(taskMaize);
                
                SceneSingleton<MoveCamera.ToMoveCamera>.Instance.MoveCameraObject(lastObject.transform, null);
                
             }
             
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && 1 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                 
                List<LevelObject> levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();
                 
                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                CalculateSetArrowToObject<TutorialButtonBuildings>();
                
                Belmera.Game.Level.Level.Instance.ModifyResourceCount(resourceGold, 50, false);
                
                _background.gameObject.SetActive(false);
                
                Belmera.Game.Level.Level.Instance.Started = true;
                
                 
            }
            
            // Checked without the tag test, so it applies to any tutorial with CountIndex 2; the
            // arrows use screen-to-world placement for the market UI.
            if (2 == _currentTutorial.CountIndex)
            {
                CalculateSetArrowToObjectUI<MarketBuyTutorOne>();
                _closeMarket.OpenButtonClose(false);
            }
            
            // Finds the tutorial's position in _tutorials, giving Count - 1 when it is absent, for
            // the Show event.
            int index = -1;
             
            foreach (Tutorial item in _tutorials)
            {
                index++;
                
                if (item == tutorial) break;
            }
            
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, index));
        }
    }
}
