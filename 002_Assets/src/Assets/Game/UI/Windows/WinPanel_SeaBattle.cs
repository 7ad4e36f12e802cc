/*
 * Win screen for the sea battle. Show plays an optional sound, wires restart and displays the
 * player's remaining HP resource as a percentage. It then keeps the best result per level in the
 * active profile, destroys every ActionSeaBattle object and saves the profile. SetResource applies
 * the same best-result rule without calling SaveActiveProfile.
 */
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SeaBattle
{
    public class WinPanel_SeaBattle : Window
    {
        [SerializeField]
        private Resource resourceHpPlayer;
        [SerializeField]
        private TextMeshProUGUI textPercent;

        [SerializeField]
        private Button restartButton;

        [SerializeField]
        private AudioData audioToWinPanel;
        public override void Show()
        {
            base.Show();

            if(audioToWinPanel!=null)
                AudioManager.Instance.PlaySound(null,audioToWinPanel);
            restartButton.onClick.AddListener(Restart);
            float currentResource = Belmera.Game.Level.Level.Instance.GetResourceCount(resourceHpPlayer);
            // The "f0" format rounds to a whole number; for example, 87.6 is shown as "88 %".
            textPercent.text = currentResource.ToString("f0")+" %";

      
            
            // This assumes the active level is a PiratesLevel, because the as-cast gives null for
            // any other type.
            Resource resourceLevel =(Belmera.Game.Level.Level.Instance as PiratesLevel).ResourceLevel;
            
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            
            if (resourceLevel != null)
            {
                // A missing entry reads as 0, so the first win always records; a tie overwrites
                // the stored value with the same value.
                if (currentResource >= playerProfile.GetPersistentResourceCount(resourceLevel.name))
                {
                    playerProfile.SavePersistentResourceCount(resourceLevel.name, currentResource);
                }
            }
            // FindObjectsOfType returns only active objects.
            foreach (var actionSeaBattle in FindObjectsOfType<ActionSeaBattle>())
            {
                Destroy(actionSeaBattle.gameObject);
            }
            
            ProfileManager.Instance.SaveActiveProfile();
        }

        /// <summary>
        /// On its own, this only updates the in-memory profile.
        /// </summary>
        public void SetResource()
        {
            float currentResource = Belmera.Game.Level.Level.Instance.GetResourceCount(resourceHpPlayer);
            
            Resource resourceLevel =(Belmera.Game.Level.Level.Instance as PiratesLevel).ResourceLevel;
            
            var playerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            
            if (resourceLevel != null)
            {
                // A lower result leaves the stored best untouched.
                if (currentResource < playerProfile.GetPersistentResourceCount(resourceLevel.name))
                {
                    return;
                }
                playerProfile.SavePersistentResourceCount(resourceLevel.name, currentResource);
            }
        }
        
        private void Restart()
        {
            SceneSwitcher.Instance.SwitchScene(SceneManager.GetActiveScene().name);
        }
    }
}
