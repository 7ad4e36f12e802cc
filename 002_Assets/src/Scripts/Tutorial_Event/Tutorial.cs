/*
 * A serializable tutorial step stored as a level condition. It holds an index, where to place the
 * text panel and the arrow animation, a localization key, a tag collection and an optional trigger
 * that closes the step.
 */
using Belmera.Common.Sights;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using System;
using UnityEngine;

namespace Level.Tutorial
{
    [Serializable]
    public class Tutorial : LevelCondition
    {
        [SerializeField] int countIndex;
        [SerializeField] PositionTextPanel positionTextPanel;
        [SerializeField, Belmera.Common.Localization.LocalizationKey]
        string _text;
        [SerializeField] TagCollection _tagCollection;
        [SerializeField] PositionAnimationArrow positionAnimationArrow;
        [SerializeField] BaseTrigger _closeTrigger = null;

        public int CountIndex { get => countIndex; }
        public PositionTextPanel PositionTextPanel { get => positionTextPanel; }
        /// <summary>
        /// Looks the key up in the localization manager on every read instead of caching the text.
        /// </summary>
        public string Text { get => SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(_text); }
        public TagCollection TagCollection { get => _tagCollection; }
        public PositionAnimationArrow PositionAnimationArrow { get => positionAnimationArrow; }
        public BaseTrigger CloseTrigger { get => _closeTrigger; }
    }
}
