/*
 * Level condition that carries a dialog's localization key and picture. DialogsUI localizes Text
 * for the window and shows Image as the dialog sprite.
 */
using System;
using UnityEngine;
using Belmera.Common.Localization;
using Belmera.Common.Triggers;
using Belmera.Game.Level;


namespace Level.Dialogs
{
    [Serializable]
    public class Dialog : LevelCondition
    {
        [SerializeField, LocalizationKey]
        private string _text;

        [SerializeField]
        private Sprite _image;

        public string Text => _text;

        public Sprite Image => _image;
    }
}
