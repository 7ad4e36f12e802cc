/*
 * Hides its object at start unless the active scene's name equals nameSceneCheck, so the option
 * appears only in that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Option
{
    public class DifficultyOptionCheck : MonoBehaviour
    {
        [SerializeField]
        private string nameSceneCheck = string.Empty;

        private void Start()
        {
            if (SceneManager.GetActiveScene().name != nameSceneCheck)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
