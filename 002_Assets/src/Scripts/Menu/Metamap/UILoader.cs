/*
 * On start, instantiates each configured canvas prefab under this object and sets the main camera
 * as its world camera. This lets camera-based canvases render and raycast through that camera.
 */
using UnityEngine;

namespace Level
{
    public class UILoader : MonoBehaviour
    {
        [SerializeField] Canvas[] prefabsUI;
        Camera mainCamera;

        private void Start()
        {
            mainCamera = Camera.main;
            InitUI(prefabsUI, mainCamera, transform);
        }

        void InitUI(Canvas[] prefabsUI, Camera camera, Transform uiParent)
        {
            for (int i = 0; i < prefabsUI.Length; i++)
            {
                Canvas canvas = Instantiate(prefabsUI[i], uiParent);
                canvas.worldCamera = camera;
            }
        }
    }
}
