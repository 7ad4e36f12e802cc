/*
 * A Window whose LoadingScene switches to the serialized scene through SceneSwitcher.
 */
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class ExitToScenePanel : Window
    {
        [SerializeField] private SceneField sceneLoading;

        public void LoadingScene()
        {
            SceneSwitcher.Instance.SwitchScene(sceneLoading);
        }
    }
}
