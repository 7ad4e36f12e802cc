/*
 * Shows the level's story dialogs one at a time in a popup window. Dialogs without a trigger are
 * scheduled at startup. The rest start listening and arrive later as LevelConditionEvents whose
 * target is the dialog. Each request is queued and only the queue head is displayed. Showing it
 * pauses the level and mouse input, scales the picture in, and dispatches a DialogEvent with the
 * dialog's index. The hide button resumes the level, dispatches the matching Hide event and moves
 * on to the next queued dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Level.Dialogs
{
    public class DialogsUI : MonoBehaviour
    {
        [SerializeField]
        private float timeOpenCloseWindow = 0.25f;


        [SerializeField]
        private Image dialogImages;

        [SerializeField]
        private GameObject window;

        [SerializeField]
        private AudioData sound;

        [SerializeField]
        private Button hideButton;

        [SerializeField]
        private AnimationCurve curveOpenClose;

        private TextMeshProUGUI _textDialog;

        /// <summary>
        /// The queue head is the dialog on screen. _showedDialogs records every dialog displayed so
        /// far.
        /// </summary>
        private Queue<Dialog> _dialogsQueue;
        private List<Dialog> _showedDialogs;

        /// <summary>
        /// Index in the level config of the dialog on screen, used as the target of both Show and
        /// Hide DialogEvents.
        /// </summary>
        private int _dialogIndex;
        private int _currentImage;

        private Coroutine _coroutineOpenClose;


        private void Awake()
        {
            dialogImages.gameObject.SetActive(false);

            _dialogsQueue = new Queue<Dialog>();
            _showedDialogs = new List<Dialog>();
            _textDialog = GetComponentInChildren<TextMeshProUGUI>();

            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);

            foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
            {
                // This check reads _dialogIndex, which starts at 0 and is changed only by
                // ShowDialog.
                if (dialog.Trigger == null)
                {
                    if (_dialogIndex == 0)
                    {
                        StartCoroutine(Show(dialog));
                    }
                }
                else
                {
                    dialog.StartListen();
                }
            }

            hideButton.onClick.AddListener(Hide);
            window.SetActive(false);
        }

        private void OnDestroy()
        {
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        }

        public bool IsAllDialogsShown()
        {
            // Returns true when every configured dialog has been displayed, and also when the
            // config has no dialogs.
            return SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.Cast<Dialog>().All(dialog =>
            {
                return _showedDialogs.Contains(dialog);
            });
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
            {
                return;
            }
            
            foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
            {
                if (levelConditionEvent.Target == dialog && !_showedDialogs.Contains(dialog) && !_dialogsQueue.Contains(dialog))
                {
                    int dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList().IndexOf(dialog);
                    
                    // The first dialog in the config waits until the level has started. Any other
                    // dialog is queued at once.
                    if (dialogIndex == 0)
                    {
                        StartCoroutine(Show(dialog));
                    }
                    else
                    {
                        ShowDialog(dialog);
                    }
                    
                    return;
                }
            }
        }

        private IEnumerator Show(Dialog dialog)
        {
            // ShowDialog sets Started to false while a dialog is on screen and Hide sets it back,
            // so this wait also outlasts an open dialog.
            yield return new WaitUntil(() => { return SceneSingleton<Belmera.Game.Level.Level>.Instance.Started; });
            
            ShowDialog(dialog);
        }

        private void ShowDialog(Dialog dialog)
        {
            if (_showedDialogs.Contains(dialog) && _dialogsQueue.Contains(dialog))
            {
                return;
            }

            // A dialog already in the queue is not added twice. One that is not at the head stays
            // queued until Hide reaches it.
            if (!_dialogsQueue.Contains(dialog))
            {
                _dialogsQueue.Enqueue(dialog);
            }

            if (_dialogsQueue.Peek() != dialog)
            {
                return;
            }

            if (!window.activeInHierarchy)
            {
                window.SetActive(true);
            }

            _dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList().IndexOf(dialog);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = false;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = true;
            // The picture starts at zero scale and OpenCloseWindow grows it to full size.
            dialogImages.transform.localScale = Vector3.zero;
            dialogImages.sprite = dialog.Image;
            dialogImages.gameObject.SetActive(true);
            _textDialog.text = SceneSingleton<LocalizationManager>.Instance.GetString(dialog.Text);
            _coroutineOpenClose = StartCoroutine(OpenCloseWindow(dialogImages.gameObject, Vector3.one));
            _currentImage = _currentImage == 0 ? 1 : 0;

            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new DialogEvent(DialogEventType.Show, _dialogIndex));

            _showedDialogs.Add(dialog);

            if (sound != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, sound);
            }
        }

        private IEnumerator OpenCloseWindow(GameObject gameObject, Vector3 endScale)
        {
            // StartCoroutine runs this body up to here before returning, so the field still holds
            // the previously started animation. The new scaling waits for that animation to end.
            yield return _coroutineOpenClose;

            float time = 0;
            Vector3 startScale = gameObject.transform.localScale;

            while (time < timeOpenCloseWindow)
            {
                time += Time.deltaTime;

                // LerpUnclamped lets curve values outside 0..1 overshoot the target scale. The
                // last step may sample past 1: time 0.26 gives 0.26 / 0.25 = 1.04.
                gameObject.transform.localScale = Vector3.LerpUnclamped(startScale, endScale,
                    curveOpenClose.Evaluate(time / timeOpenCloseWindow));

                yield return null;
            }
        }

        private void Hide()
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;

            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new DialogEvent(DialogEventType.Hide, _dialogIndex));

            // Removes the dialog just closed. The next head, if any, is shown without closing the
            // window.
            _dialogsQueue.Dequeue();

            if (_dialogsQueue.Count > 0)
            {
                ShowDialog(_dialogsQueue.Peek());
            }
            else
            {
                dialogImages.gameObject.SetActive(false);
                window.SetActive(false);
            }
        }
    }
}
