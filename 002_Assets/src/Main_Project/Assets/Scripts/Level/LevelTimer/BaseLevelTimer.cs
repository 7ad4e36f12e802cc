/*
 * Timer bar for a level, reached through SceneSingleton. Init reads the star times from the level
 * config, places star markers along the bar, sets the bar full and listens for level failure.
 * Update then shrinks the bar as level time rises toward OneStarTime, plays a warning sound before
 * the star deadlines and removes the first star once ThreeStarsTime passes. Subclasses hook the
 * out-of-time moment through _onEndedTime.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace  Level
{
    public class BaseLevelTimer : SceneSingleton<BaseLevelTimer>
    {
        [SerializeField] private Image progressBar;
        [SerializeField] private GameObject starPrefab;
        
        [SerializeField] private AudioData sound_10;
        [SerializeField] private AudioData sound_star_burn;
        
        /// <summary>
        /// Invoked on every frame while the bar is empty, so subscribers must tolerate repeat calls
        /// or unsubscribe.
        /// </summary>
        protected Action _onEndedTime;

        private float _parentHeight;
        private float _threeStarsNormalized;
        private float _twoStarsNormalized;

        private Queue<Animator> _levelStars;
        /// <summary>
        /// Stops the warning sound from repeating until the first star is removed.
        /// </summary>
        private bool _is_10;

        protected override void Init()
        {
            CheckComplexity();
            _levelStars = new Queue<Animator>();
            
            var levelConfig = (PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            
            // Example: OneStarTime 300, ThreeStarsTime 120 and TwoStarsTime 200 give 0.6 and about
            // 0.333 as fractions of the bar width.
            _threeStarsNormalized = (levelConfig.OneStarTime - levelConfig.ThreeStarsTime)/levelConfig.OneStarTime;
            _twoStarsNormalized = (levelConfig.OneStarTime - levelConfig.TwoStarsTime)/levelConfig.OneStarTime;
            
            // Must run before the values are flipped below, since it places the stars using the
            // unflipped fractions.
            InstanceStar();

            _threeStarsNormalized = 1 - _threeStarsNormalized;
            _twoStarsNormalized = 1 - _twoStarsNormalized;
            
            progressBar.fillAmount = 1f;
            
            SceneSingleton<EventManager>.Instance.AddEventListener<Belmera.Game.Level.LevelEvent>(OnLevelEvent);
        }

        private void OnLevelEvent(Belmera.Game.Level.LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype != global::Belmera.Game.Level.LevelEventType.LevelFailed)
                return;
            // Runs the teardown directly, so the listener is removed and the base teardown runs
            // while the object stays alive.
            OnDestroy();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<Belmera.Game.Level.LevelEvent>(OnLevelEvent);
        }

        protected bool IsGameMode()
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>() == null)
                return false;

            // True only with an active profile whose GameMode is 0.
            return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>().GameMode == 0;
        }

        protected virtual void Update()
        {
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
                return;

            var levelConfig = (PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            
            var currentValue = SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;
            
            //calculate interpolation from 0 to 1
            float t = 1f - Mathf.Clamp(levelConfig.OneStarTime - currentValue, 0f, 
                          levelConfig.OneStarTime) / levelConfig.OneStarTime;
            // Fill equals the remaining fraction: at time 60 with OneStarTime 300, fill is 240 /
            // 300 = 0.8, and at 300 or later it is 0.
            progressBar.fillAmount = 1 - t;

            if (progressBar.fillAmount <= 0f)
            {
                _onEndedTime?.Invoke();
            }

            // Example with ThreeStarsTime 120 and OneStarTime 300: the sound plays once between
            // 105 and 120. It plays again between 285 and 300, because removing the star after 120
            // resets the flag.
            if ((levelConfig.ThreeStarsTime - 15 < currentValue && levelConfig.ThreeStarsTime > currentValue) && !_is_10 ||
                (levelConfig.OneStarTime - 15 < currentValue && levelConfig.OneStarTime > currentValue) && !_is_10)
            {
                _is_10 = true;
                if(sound_10 != null)
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, sound_10);
            }
            
            if(_levelStars.Count <= 0)
                return;
            
            // Only the first star is ever removed here, since the count is 3 just once.
            if (_levelStars.Count == 3 && currentValue > levelConfig.ThreeStarsTime)
            {
                _is_10 = false;
                var star1 = _levelStars.Dequeue();
                star1.Play("Disappear");
                if (sound_star_burn != null)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, sound_star_burn);
                }
            }
        }

        /// <summary>
        /// Метод инстанцирования звезд
        /// </summary>
        private void InstanceStar()
        {
            // Without a prefab the queue stays empty, and Update stops after the warning check.
            if(starPrefab == null)
                return;
            
            var starObject = Instantiate(starPrefab);
            _levelStars.Enqueue(starObject.GetComponent<Animator>());
            starObject.transform.SetParent(progressBar.transform, false);
            starObject.transform.localPosition = new Vector3(_threeStarsNormalized * ((RectTransform)progressBar.transform).rect.width, 0, 0);
            
            starObject = Instantiate(starPrefab);
            _levelStars.Enqueue(starObject.GetComponent<Animator>());
            starObject.transform.SetParent(progressBar.transform, false);
            starObject.transform.localPosition = new Vector3(_twoStarsNormalized * ((RectTransform)progressBar.transform).rect.width, 0, 0);
            // The two-star marker and the zero-position marker start hidden; only the three-star
            // marker shows.
            starObject.SetActive(false);
            
            starObject = Instantiate(starPrefab);
            _levelStars.Enqueue(starObject.GetComponent<Animator>());
            starObject.transform.SetParent(progressBar.transform, false);
            starObject.transform.localPosition = Vector3.zero;
            starObject.SetActive(false);
        }

        private void CheckComplexity()
        {
        }
    }
    
}
