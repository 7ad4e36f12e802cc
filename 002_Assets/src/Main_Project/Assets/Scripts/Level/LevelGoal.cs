/*
 * Win condition that can be cancelled, carrying the localization key and sprite that goal rows
 * show for it.
 */
using System;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using UnityEngine;

namespace  Level
{
    [Serializable]
    public class LevelGoal : CancelableLevelCondition
    {
        [SerializeField, LocalizationKey] private string goalDescription;
        [SerializeField] private Sprite goalSprite;

        public string GoalDescription => goalDescription;
        public Sprite GoalSprite => goalSprite;
    }
}
