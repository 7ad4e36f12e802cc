/*
 * Settings switch for the profile's system-cursor flag. On Options.onShow, Calculate loads the
 * flag, remembers it and moves the knob without acting. A click animates the knob; once
 * AnimationSwitch ends, InvokeSwitch flips and stores the flag and updates the cursor.
 * Options.onDiscard writes the remembered value back.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using GameCursor;
using Belmera.Common.Profiles;
using UnityEngine.EventSystems;

namespace Option
{
    public class CalculateCursor : CalculateSwitch, IPointerClickHandler
    {
        private bool _saveCondition;

        protected override void Calculate()
        {
            isSelect = Profile.SystemCursor;
            // This is the value OnCursorChangeDiscard restores.
            _saveCondition = isSelect;
            _coroutine = StartCoroutine(AnimationSwitch(isSelect ? open : close));
        }

        protected override void Start()
        {
            base.Start();

            Options.onShow += Calculate;
            Options.onDiscard += OnCursorChangeDiscard;
        }

        /// <summary>
        /// The Options events are static, so the handlers are removed here to stop calls into a
        /// destroyed switch.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            Options.onShow -= Calculate;
            Options.onDiscard -= OnCursorChangeDiscard;
        }

        protected override void InvokeSwitch()
        {
            isSelect = !isSelect;
            Profile.SystemCursor = isSelect;

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);

            SceneSingleton<CursorManager>.Instance.UpdateSystemCursor();
        }

        private void OnCursorChangeDiscard()
        {
            Profile.SystemCursor = _saveCondition;

            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.PiratesPlayerProfile>(Profile.PlayerName);

            SceneSingleton<CursorManager>.Instance.UpdateSystemCursor();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored while an animation runs. AnimationSwitch clears _isClick when it
            // finishes.
            if (_isClick)
            {
                return;
            }
            _isClick = true;

            // The target is the side opposite the current value. isSelect flips only in
            // InvokeSwitch, after the knob has moved.
            _coroutine = StartCoroutine(AnimationSwitch(!isSelect ? open : close, true));
        }
    }
}
