/*
 * A start button that chooses the first scene for the active profile. If the stored count under
 * the player name plus the current scene name is zero, it sets that count to 100 and goes to the
 * comics scene. Any other value goes straight to the level map, so the stored value marks that the
 * comics have already been reached.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Main
{
    public class StartGameNewPlayer : MonoBehaviour
    {
        [SerializeField]
        private SceneField levelMap;

        [SerializeField]
        private SceneField comics;
        private Button _button;

        private void Start()
        {
            _button = gameObject.GetComponent<Button>();
            _button.onClick.AddListener(OnClickButton);
        }

        private void OnClickButton()
        {
            PiratesPlayerProfile piratesPlayerProfile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // The key joins the player name and scene name with no separator, so "Sam" in scene
            // "Menu" gives "SamMenu".
            if (piratesPlayerProfile.GetPersistentResourceCount(piratesPlayerProfile.PlayerName + SceneManager.GetActiveScene().name) == 0)
            {
                piratesPlayerProfile.SavePersistentResourceCount(piratesPlayerProfile.PlayerName+ SceneManager.GetActiveScene().name, 100);
                // The return keeps the level map switch below from also running.
                SceneSwitcher.Instance.SwitchScene(comics); 
                return;
            }

            SceneSwitcher.Instance.SwitchScene(levelMap);
        }
    }
}
