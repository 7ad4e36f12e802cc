/*
 * Provides win panels for two kinds of level. WinMenuBase only records that a window has been
 * shown. At start, WinMenuExpedition sets its title and restart button; when shown, it plays
 * effects, writes the level's results into the active player profile and saves it. WinMenuLevel
 * shows the gold collected and stops the level. Once the window finishes showing, it animates one
 * to three stars chosen from the level time.
 */
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Level
{
    public class WinMenuBase : Window
    {
        bool _isOpen = false;

        /// <summary>
        /// Show sets this to true; only the setter can clear it.
        /// </summary>
        public bool IsOpen { get => _isOpen; set => _isOpen = value; }

        public override void Show()
        {
            base.Show();
            _isOpen = true;
        }
    }

    public class WinMenuExpedition : WinMenuBase
    {
        [SerializeField] TextMeshProUGUI textNamePanel;
        [SerializeField] TextMeshProUGUI textNamePanelShad;
        [SerializeField] TextMeshProUGUI textCountGold;
        [SerializeField] Resource resourceGold;
        [SerializeField] Resource allGold;
        [SerializeField] Resource achievesGold;
        [SerializeField] Button buttonRestart;
        [SerializeField] AudioData audio = null;
        ITriggerHandler _goalTrigger;

        protected override void Start()
        {
            base.Start();
            // The config is read as a PiratesLevelConfig. Without a goal trigger the method
            // returns early, which leaves the title text and restart button unset.
            var goalTrigger = (Belmera.Game.Level.Level.Instance.LevelConfig as PiratesLevelConfig).LevelGoalTrigger;
            if (goalTrigger == null)
            {
                return;
            }
            // The goal trigger's handler is created and started here, then kept in _goalTrigger.
            _goalTrigger = goalTrigger.GetHandler();
            _goalTrigger.Start();
            // The title is the localized level prefix plus the level number, and the shadow text
            // copies it.
            textNamePanel.text = LocalizationManager.Instance.GetString(((PiratesLevelConfig)Belmera.Game.Level.Level.Instance.LevelConfig).LevelPrefixKey) + " " + ((PiratesLevelConfig)Belmera.Game.Level.Level.Instance.LevelConfig).LevelNum;
            textNamePanelShad.text = textNamePanel.text;
            buttonRestart.onClick.AddListener(() => { SceneSwitcher.Instance.SwitchScene(SceneManager.GetActiveScene().name); });
        }

        public override void Show()
        {
            base.Show();
            ParticalWin.Instance?.Partical();
            if (audio != null)
            {
                AudioManager.Instance.PlaySound(null, audio);
            }
            var profile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // Keeps a best result: the stored value for the win expedition resource is raised to
            // the first win condition's current count only when that count is higher. Example:
            // stored 4 with a count of 7 saves 7; stored 9 keeps 9.
            if (profile.GetPersistentResourceCount((Belmera.Game.Level.Level.Instance.LevelConfig as PiratesLevelConfig).WinExpeditionResource.name) < Belmera.Game.Level.Level.Instance.LevelConfig.WinConditions.First().CurrentCount)
            {
                profile.SavePersistentResourceCount((Belmera.Game.Level.Level.Instance.LevelConfig as PiratesLevelConfig).WinExpeditionResource.name, Belmera.Game.Level.Level.Instance.LevelConfig.WinConditions.First().CurrentCount);
            }
            // The gold collected this level is displayed and added to both the overall gold total
            // and the achievement gold total; the profile is then saved once.
            textCountGold.text = "+" + Belmera.Game.Level.Level.Instance.GetResourceCount(resourceGold).ToString("f0");
            profile.SavePersistentResourceCount(allGold.name, profile.GetPersistentResourceCount(allGold.name) + Belmera.Game.Level.Level.Instance.GetResourceCount(resourceGold));
            profile.SavePersistentResourceCount(achievesGold.name, profile.GetPersistentResourceCount(achievesGold.name) + Belmera.Game.Level.Level.Instance.GetResourceCount(resourceGold));
            ProfileManager.Instance.SaveActiveProfile();
        }
    }

    public class WinMenuLevel : WinMenuBase
    {
        [SerializeField] AudioData audioToWinPanel;
        [SerializeField] Resource resourceGold;
        [SerializeField] TextMeshProUGUI textMesh;
        [SerializeField] Button buttRestartlvl;
        [SerializeField] System.Collections.Generic.List<Image> listImageStar;
        [SerializeField] AnimationCurve animationStar = null;
        [SerializeField] private float timeAnimation = 0.25f;
        Coroutine _animationStar = null;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler that Show attaches to OnShowComplete.
            OnShowComplete -= SelectStarWinPanel;
        }

        public override void Show()
        {
            base.Show();
            buttRestartlvl.onClick.AddListener(OnRestartlvl);
            // Stars are animated only after the window finishes showing.
            OnShowComplete += SelectStarWinPanel;
            var goldCount = Belmera.Game.Level.Level.Instance.GetResourceCount(resourceGold);
            textMesh.text = "+" + goldCount.ToString("f0");
            if (audioToWinPanel != null)
            {
                AudioManager.Instance.PlaySound(null, audioToWinPanel);
            }

            // Stops the level. Hover tooltips check Started, so they stop as well.
            Belmera.Game.Level.Level.Instance.Started = false;
        }

        public int GetCountStar()
        {
            PiratesLevelConfig pirateData = (PiratesLevelConfig)Belmera.Game.Level.Level.Instance.LevelConfig;
            // Timeless mode counts as time 0, which always earns three stars.
            var currentTime = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>().GameMode == GameMode.Timeless ? 0 : Belmera.Game.Level.Level.Instance.CurrentLevelTime;
            if (currentTime == 0)
            {
                return 3;
            }
            // A time below ThreeStarsTime gives 3 stars, below OneStarTime gives 2, and anything
            // else gives 1. With thresholds of 60 and 120, a time of 90 gives 2 and a time of 130
            // gives 1.
            if (currentTime < pirateData.ThreeStarsTime)
            {
                return 3;
            }
            if (currentTime < pirateData.OneStarTime)
            {
                return 2;
            }
            return 1;
        }

        void SelectStarWinPanel()
        {
            // GetCountStar is evaluated on each loop test. Stars are taken from the start of
            // listImageStar, so the list must hold at least as many images as the count returned.
            for (int i = 0; i < GetCountStar(); i++)
            {
                // Each coroutine runs to its first yield inside StartCoroutine, before this
                // assignment happens. It therefore waits on the previous star's coroutine, and the
                // stars appear one after another.
                _animationStar = StartCoroutine(AnimationStar(listImageStar[i]));
            }
        }

        IEnumerator AnimationStar(Image imageStar)
        {
            yield return _animationStar;
            imageStar.gameObject.SetActive(true);
            // Scale follows the curve from zero to one over timeAnimation seconds. LerpUnclamped
            // lets curve values above one overshoot full size.
            imageStar.transform.localScale = Vector3.zero;
            float time = 0;
            while (time < timeAnimation)
            {
                time += Time.deltaTime;
                imageStar.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, animationStar.Evaluate(time / timeAnimation));
                yield return null;
            }
        }

        void OnRestartlvl()
        {
            SceneSwitcher.Instance.SwitchScene(SceneManager.GetActiveScene().name);

        }
    }
}
