/*
 * Settings switch for whether the tutorial runs, stored in the profile as the persistent value
 * "tutorial": 1 for on, 0 for off. It follows the same show, click and discard flow as the other
 * switches. After a toggle, it shows the restart panel unless the active scene is listed in
 * scenesNotRestartTutor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using UnityEngine.EventSystems;
using Level;

namespace Option
{
    public class CalculateTutorial : CalculateSwitch, IPointerClickHandler
    {
        [SerializeField]
        private SceneField[] scenesNotRestartTutor;
        [SerializeField]
        private RestartPanel restartPanel;
        private bool _saveCondition;

        protected override void Calculate()
        {
            // Any value above float.Epsilon counts as on, so only zero or negative values read as
            // off.
            isSelect = Profile.GetPersistentResourceCount("tutorial") > float.Epsilon;
            _saveCondition = isSelect;
            _coroutine = StartCoroutine(AnimationSwitch(isSelect ? open : close));
        }

        protected override void Start()
        {
            base.Start();

            Options.onShow += Calculate;
            Options.onDiscard += OnTutorialChangeDiscard;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Options.onShow -= Calculate;
            Options.onDiscard -= OnTutorialChangeDiscard;
        }

        /// <summary>
        /// Public entry that reloads the switch from the profile outside Options.onShow.
        /// </summary>
        public void CalculateTutor()
        {
            Calculate();
        }

        protected override void InvokeSwitch()
        {
            isSelect = !isSelect;

            Profile.SavePersistentResourceCount("tutorial", isSelect ? 1f : 0f);
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);
            
            bool isTutorialScene = false;
            // Matches the active scene's name against each listed SceneField's SceneName.
            for (int i = 0; i < scenesNotRestartTutor.Length; i++)
            {
                if (scenesNotRestartTutor[i].SceneName == SceneManager.GetActiveScene().name)
                {
                    isTutorialScene = true;
                }
            }

            // If the panel is missing, the prompt is skipped. The new value is already written to
            // the profile.
            if (restartPanel != null && !isTutorialScene)
            {
                restartPanel.Show();
            }
        }

        private void OnTutorialChangeDiscard()
        {
            // Writes the value remembered by Calculate back as 1 or 0.
            Profile.SavePersistentResourceCount("tutorial", _saveCondition ? 1f : 0f);
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_isClick)
            {
                return;
            }
            _isClick = true;
            _coroutine = StartCoroutine(AnimationSwitch(!isSelect ? open : close, true));
        }
    }
}
