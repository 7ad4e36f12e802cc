using Profile;
using Belmera.Common.Profiles;
using TMPro;
using UnityEngine;

namespace Main
{
    public class NewPlayerWindow : Window
    {
        [SerializeField]
        private TMP_InputField _nameField;

        public override void Show()
        {
            base.Show();
            _nameField.text = string.Empty;
            // The field is cleared and focused on every show, so a name typed earlier never
            // carries over.
            _nameField.ActivateInputField();
        }

        public void Ok()
        {
            string playerName = _nameField.text.Trim();
            // A blank or whitespace-only name, or one already used (case-sensitive match), is
            // ignored silently and the window stays open.
            if (playerName.Length == 0 || ProfileManager.Instance.GetProfileNames().Contains(playerName))
            {
                return;
            }

            ProfileManager.Instance.SetActiveProfile<PiratesPlayerProfile>(playerName);
            PlayerName.Instance.UpdatePlayerName();
            FindObjectOfType<Profiles>()?.UpdateUI();
            Close();
        }
    }
}
