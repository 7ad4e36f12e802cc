/*
 * Settings switch for the profile's fullscreen flag. Calculate runs on Options.onShow: it loads
 * the flag, remembers it and places the knob without acting. A click animates the knob, then
 * InvokeSwitch flips and stores the flag and asks ScreenSizeManager to recheck the screen. On
 * Options.onDiscard, the remembered value is written back and rechecked.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using UnityEngine.EventSystems;

namespace Option
{
    public class CalculateFullScreen : CalculateSwitch, IPointerClickHandler
    {
        private bool _saveCondition;

        protected override void Calculate()
        {
            isSelect = Profile.Fullscreen;
            // This is the value OnFullscreenChangeDiscard restores.
            _saveCondition = isSelect;
            _coroutine = StartCoroutine(AnimationSwitch(isSelect ? open : close));
        }

        protected override void Start()
        {
            base.Start();

            Options.onShow += Calculate;
            Options.onDiscard += OnFullscreenChangeDiscard;
        }

        /// <summary>
        /// The handlers are removed from the static Options events so a destroyed switch is not
        /// called.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            Options.onShow -= Calculate;
            Options.onDiscard -= OnFullscreenChangeDiscard;
        }

        protected override void InvokeSwitch()
        {
            isSelect = !isSelect;
            Profile.Fullscreen = isSelect;

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);

            SceneSingleton<ScreenSizeManager>.Instance.CheckScreenSize();
        }

        private void OnFullscreenChangeDiscard()
        {
            Profile.Fullscreen = _saveCondition;

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);

            SceneSingleton<ScreenSizeManager>.Instance.CheckScreenSize();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are dropped until the running animation clears _isClick.
            if (_isClick)
            {
                return;
            }
            _isClick = true;

            // The knob moves to the side opposite the current value. The flag itself changes in
            // InvokeSwitch after the move.
            _coroutine = StartCoroutine(AnimationSwitch(!isSelect ? open : close, true));
        }
    }
}
