/*
 * Scene-level holder for the start button. Level markers call SetScene with a scene and label,
 * which enables the button, and a click switches to the stored scene.
 */
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LevelMap
{
    /// <summary>
    /// Скрипт отвечающий за кнопку перехода на уровень
    /// </summary>
    public class LevelMapManager : SceneSingleton<LevelMapManager>
    {
        [SerializeField] private TextMeshProUGUI textLevel;
        [SerializeField] private Button buttonStartGame;
        private SceneField _scene;
        
        protected override void Init()
        {
            buttonStartGame.onClick.AddListener(StartLevel);
            // Stays disabled until the first SetScene call.
            buttonStartGame.interactable = false;
        }

        private void StartLevel()
        {
            // Ignores a click before any scene has been set.
            if (_scene == null) 
                return;
            SceneSwitcher.Instance.SwitchScene(_scene);
        }

        public void SetScene(SceneField scene, string nameSceneLocalization)
        {
            _scene = scene;
            textLevel.text = nameSceneLocalization;
            buttonStartGame.interactable = true;
        }
    }
}
