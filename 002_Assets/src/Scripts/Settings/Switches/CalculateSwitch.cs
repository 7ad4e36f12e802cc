using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using Belmera.Common.Audio;

namespace Option
{
    /// <summary>
    /// Base class for two-state switches. Subclasses set isSelect in Calculate and flip it in
    /// InvokeSwitch; the knob is the child Button, moved between open and close.
    /// </summary>
    public class CalculateSwitch : MonoBehaviour
    {
        [SerializeField]
        protected bool isSelect;
        [SerializeField]
        protected Transform open;
        [SerializeField]
        protected Transform close;

        [SerializeField]
        private AudioData soundClick;

        protected Profile.PiratesPlayerProfile Profile { get => SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>(); }

        protected bool _isClick;
        protected Coroutine _coroutine;
        private Button _button;

        /// <summary>
        /// Обработать значение переключателя при открытии меню Options
        /// </summary>
        protected virtual void Calculate() { }

        /// <summary>
        /// Выполнить действие код, после полного завершения анимации
        /// </summary>
        protected virtual void InvokeSwitch() { }

        /// <summary>
        /// Инициализация полей
        /// </summary>
        protected virtual void Start()
        {
            // AnimationSwitch moves _button, so no animation may start before this runs.
            _button = GetComponentInChildren<Button>();
            _isClick = false;
        }

        /// <summary>
        /// Отписка от событий и тд
        /// </summary>
        protected virtual void OnDestroy() { }

        /// <summary>
        /// Анимация переключателя
        /// </summary>
        /// <param name="endPoint">Куда должен передвинуться переключатель</param>
        /// <param name="isAction">
        /// true - если переключатель собирается выполнить действие
        /// false - если это обработка значения при открытии Options
        /// </param>
        protected IEnumerator AnimationSwitch(Transform endPoint, bool isAction = false)
        {
            // StartCoroutine runs this body up to the first yield before returning, so _coroutine
            // still holds the previous animation (or null) here, and the new one waits for it to
            // finish.
            if (_coroutine != null)
            {
                yield return _coroutine;
            }

            if (soundClick != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, soundClick);
            }

            float time = 0;
            Vector3 startPoint = _button.transform.localPosition;
            // Unscaled time keeps the 0.25 s move running when Time.timeScale is 0. Lerp clamps t
            // above 1, so the last step lands exactly on endPoint.
            while (time < 0.25f) 
            {
                time += Time.unscaledDeltaTime;
                _button.transform.localPosition = Vector2.Lerp(startPoint, endPoint.localPosition, time / 0.25f);
                yield return null;
            }

            // This is cleared before InvokeSwitch so the next click is accepted.
            _isClick = false;
            _coroutine = null;

            // Only clicks apply a change; syncing when Options opens just moves the knob.
            if (!isAction)
            {
                yield break;
            }

            InvokeSwitch();
        }
    }
}
