/*
 * Panel actions for reloading the current scene by name and for flipping the profile's tutorial
 * flag before closing.
 */
using Option;
using Profile;
using Belmera.Common;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine.SceneManagement;

namespace  Level
{
    public class RestartPanel : Window
    {
        public void RestartScene()
        {
            // Reloads the active scene through SceneSwitcher rather than through SceneManager
            // directly.
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(SceneManager.GetActiveScene().name);
       
        }

        public void CancelTutor()
        {
            var profile = SceneSingleton<Belmera.Common.Profiles.ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();

            // Toggle: 0 becomes 1 and any other value becomes 0. The tutorial state is then
            // recalculated if a CalculateTutorial exists.
            if (profile.GetPersistentResourceCount("tutorial") == 0)
            {
                profile.SavePersistentResourceCount("tutorial", 1);
            }
            else
            {
                profile.SavePersistentResourceCount("tutorial", 0);
            }

            var calculateTutorial = FindObjectOfType<CalculateTutorial>();
            if (calculateTutorial != null)
            {
                calculateTutorial.CalculateTutor();
            }
            
            Close();
        }
    }
}
