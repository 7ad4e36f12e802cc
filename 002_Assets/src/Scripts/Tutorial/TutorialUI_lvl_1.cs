/*
 * Level 1 tutorial screen: steps chosen by CountIndex lead the player through tagged level
 * objects, building tasks, the market (open, buy one, buy all, close) and a colonial button,
 * disabling level objects and toggling market buttons around each arrow. The persistent profile
 * value "Tutor_1_ColonialCamp" is reset to 0 at start and set to 100 at step 4; until then every
 * hide keeps the camp object disabled. With tutorials off, showing only opens the market;
 * otherwise each show ends by dispatching a Show event with the tutorial's index.
 */
using System.Linq;
using Colonial;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level.Tutorial
{
    public class TutorialUI_lvl_1 : TutorialUI_Base
    {
        /// <summary>
        /// Gold resource credited with 25 at step 4.
        /// </summary>
        [SerializeField] private Resource resourceGold;
        /// <summary>
        /// Camp object kept disabled until step 4 has stored 100 in the profile.
        /// </summary>
        [SerializeField] private LevelObject levelObjectColonialCamp;

        private Background _background;
        private MarketTutor _marketTutor;
        private CloseMarketTutor _closeMarket;

        protected override void Init()
        {
            base.Init();

            _background = FindObjectOfType<Background>();
            _marketTutor = FindObjectOfType<MarketTutor>();
            _closeMarket = FindObjectOfType<CloseMarketTutor>();

            // The reset happens only when tutorials are on, so with tutorials off the stored value
            // is left as it was.
            if(!IsTutorFalse())
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                    .SavePersistentResourceCount("Tutor_1_ColonialCamp", 0);
        }

        /// <summary>
        /// Re-enables the market close button and the background and sets Started; the camp stays
        /// disabled unless step 4 has already stored 100.
        /// </summary>
        public override void HideTutorial()
        {
            base.HideTutorial();
            _closeMarket.OpenButtonClose(true);
            
            _background.gameObject.SetActive(true);
            Belmera.Game.Level.Level.Instance.Started = true;

            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                .GetPersistentResourceCount("Tutor_1_ColonialCamp") != 100)
            {
                levelObjectColonialCamp.CalculateEnable(false);
            }
        }

        protected override void ShowTutorial(Tutorial tutorial)
        {
            // With tutorials off there is no overlay and no Show event: the market starts and its
            // close button works at once.
            if (IsTutorFalse())
            {
                _closeMarket.OpenButtonClose(true);
                _marketTutor.StartMerket(true);
                Belmera.Game.Level.Level.Instance.Started = true;
                return;
            }

            base.ShowTutorial(tutorial);

            // Step 0: only tagged objects stay enabled and get task-closable arrows; the camp is
            // disabled afterwards even if it carries one of the tags.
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
                Belmera.Game.Level.Level.Instance.Started = true;
                levelObjectColonialCamp.CalculateEnable(false);
            }

            // Step 1: all level objects are disabled, arrows go to building task items, and the
            // background is hidden.
            if (1 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                
                CalculateSetArrowToObject<ItemTasksBuildings>();
                _background.gameObject.SetActive(false);
                levelObjectColonialCamp.CalculateEnable(false);
            }
            
            // Step 2: the market is started, then arrows are placed on MarketTutor objects.
            if (2 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                _marketTutor.StartMerket(true);
                CalculateSetArrowToObjectUI<MarketTutor>();
                levelObjectColonialCamp.CalculateEnable(false);
            }
            
            // Step 3: an arrow goes to the market close button, which is enabled.
            if (3 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                CalculateSetArrowToObjectUI<CloseMarketTutor>();
                levelObjectColonialCamp.CalculateEnable(false);
                _closeMarket.OpenButtonClose(true);
            }
            
            // Step 4: arrows go to colonial buttons, 25 gold is added, the camp is enabled and the
            // flag is set to 100, so later hides leave the camp enabled.
            if (4 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                CalculateSetArrowToObject<ColonialButton_UI>();
                Belmera.Game.Level.Level.Instance.ModifyResourceCount(resourceGold, 25, false);
                _background.gameObject.SetActive(false);
                levelObjectColonialCamp.CalculateEnable(true);
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                    .SavePersistentResourceCount("Tutor_1_ColonialCamp", 100);
            }
            
            // Step 5: an arrow goes to buy-one, while buy-all and the close button are disabled,
            // so only a single purchase is offered.
            if (5 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                CalculateSetArrowToObjectUI<MarketBuyTutorOne>();
                levelObjectColonialCamp.CalculateEnable(false);
                FindObjectOfType<MarketBuyTutorAll>().buttonBuyAll.interactable = false;
                _closeMarket.OpenButtonClose(false);
            }
            
            // Step 6 reverses step 5's buttons, with buy-all on and buy-one off; the close button
            // stays as step 5 left it.
            if (6 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                
                var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                CalculateSetArrowToObjectUI<MarketBuyTutorAll>();
                levelObjectColonialCamp.CalculateEnable(false);
                FindObjectOfType<MarketBuyTutorAll>().buttonBuyAll.interactable = true;
                FindObjectOfType<MarketBuyTutorOne>().buttonBuyOne.interactable = false;
            }

            // Step 10 repeats step 0's tagged-object setup without disabling the camp; indices 7
            // to 9 get only the base behaviour.
            if (10 == _currentTutorial.CountIndex)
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
                Belmera.Game.Level.Level.Instance.Started = true;
            }

            // Same index search as HideTutorial, so the Show and Hide events for one tutorial
            // carry the same index.
            var index = -1;
            foreach (var condition in _tutorials)
            {
                index++;
                if (condition == tutorial)
                {
                    break;
                }
            }

            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, index));
        }
    }
}
