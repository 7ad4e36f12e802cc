/*
 * Lose screen for the sea battle. Showing it wires the restart button and plays an optional sound,
 * and restart reloads the active scene by name through SceneSwitcher.
 */
using Belmera.Common.Audio;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SeaBattle
{
    public class LosePanel_SeaBattle : Window
    {
        [SerializeField]
        private Button buttonRestart;

        [SerializeField]
        private AudioData audioToLosePanel;

        public override void Show()
        {
            base.Show();

            buttonRestart.onClick.AddListener(RestartBattleShip);
            
            // With no clip assigned, nothing is played.
            if(audioToLosePanel!=null)
                AudioManager.Instance.PlaySound(null,audioToLosePanel);
        }

        private void RestartBattleShip()
        {
            SceneSwitcher.Instance.SwitchScene(SceneManager.GetActiveScene().name);
        }
    }
}
