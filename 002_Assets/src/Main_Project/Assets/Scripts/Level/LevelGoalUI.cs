/*
 * Drives one goal row in the level UI. Setting LevelCondition fills the row from a LevelGoal,
 * shows its count, subscribes to condition events when an icon exists and triggers the animator's
 * Close state. Those events then refresh the count and swap the icon to the complete or cancel
 * sprite. A static click callback links all rows, so pressing any row's button toggles every row
 * open or closed, each after its own delay.
 */
using System;
using System.Collections;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace  Level
{
    public class LevelGoalUI : MonoBehaviour
    {
        [SerializeField] private Sprite spriteComplete;
        [SerializeField] private Sprite spriteCancel;
        [SerializeField] private AudioData completeSound;
        
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private TextMeshProUGUI condition;
        [SerializeField] private Image goalImage;
        [SerializeField] private Image imageIcon;
        
        /// <summary>
        /// Static, so one delegate holds the OnClick of every live row.
        /// </summary>
        private static Action onClickButton;
        
        private float _delayAnimation;

        private LevelCondition _levelCondition;

        private Animator _animator;
        private Button _button;

        private bool _isClick;

        public float DelayAnimation { set => _delayAnimation = value; }

        public LevelCondition LevelCondition
        {
            set
            {
                _levelCondition = value;
                // Throws InvalidCastException if the condition is not a LevelGoal.
                goalImage.sprite = ((LevelGoal)_levelCondition).GoalSprite;
                description.text = SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription);
                UpdateText();

                // The handler writes imageIcon, so rows without an icon never subscribe.
                if (imageIcon != null)
                {
                    SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
                }

                if (_animator != null)
                {
                    _animator.SetTrigger("Close");
                }
            }
        }

        private void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
            _button = GetComponent<Button>();
            if (_button != null)
            {
                _button.onClick.AddListener(() => { onClickButton?.Invoke(); });
            }

            onClickButton += OnClick;
        }

        private void OnClick()
        {
            if (_animator == null)
                return;
            
            // Per-row toggle; the rows flip together because one click reaches them all.
            if (_isClick == false)
            {
                _isClick = true;
                StartCoroutine(DelayAnimationGoal("Open"));
            }
            else
            {
                _isClick = false;
                StartCoroutine(DelayAnimationGoal("Close"));
            }
        }

        private IEnumerator DelayAnimationGoal(string nameAnimation)
        {
            // Example: the third row created gets 0.1 seconds, which staggers the animation.
            yield return new WaitForSeconds(_delayAnimation);
            _animator.SetTrigger(nameAnimation);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            onClickButton -= OnClick;
        }

        

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            // Only events for this row's own condition pass.
            if (levelConditionEvent.Target != _levelCondition)
                return;
            UpdateText();
            
            if (_levelCondition.IsComplete)
            {
                imageIcon.sprite = spriteComplete;
                if (completeSound != null)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, completeSound);
                }
            }
            
            // Any event while the condition is incomplete, including a count change, shows the
            // cancel sprite.
            if (!levelConditionEvent.Target.IsComplete)
            {
                imageIcon.sprite = spriteCancel;
            }
        }

        void UpdateText()
        {
            // A needed count of 0 or less leaves the text as authored; otherwise both counts print
            // with no decimals, e.g. "3 / 5".
            if (_levelCondition.NeededCount > 0)
            {
                condition.text = $"{_levelCondition.CurrentCount.ToString("f0")} / {_levelCondition.NeededCount.ToString("f0")}";
            }
        }
    }
}
