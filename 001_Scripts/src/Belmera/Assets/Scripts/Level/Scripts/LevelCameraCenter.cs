/*
 * Shifts the main camera sideways, in play and in edit mode, within the gap between the current
 * view width and a 16:9 view of the same height. An offset of -1 or 1 moves the camera by half
 * that gap to the left or right.
 */
using UnityEngine;

namespace Belmera.Game.Level
{
    [ExecuteInEditMode]
    public class LevelCameraCenter : MonoBehaviour
    {
        [Range(-1f,1f)]
        [SerializeField]
        private float _cameraOffset;

        private void MoveCamera()
        {
            if (!Camera.main)
            {
                return;
            }
            double height = Camera.main.orthographicSize * 2.0;
            double width = height * Camera.main.aspect;
            // For example, orthographicSize 5 gives height 10 and, at aspect 4:3, width 13.33. The
            // 16:9 width is 17.78, so offset 1 puts x at 2.22.
            float xPos = (float)(height * 16.0 / 9.0 - width) * _cameraOffset / 2;
            Camera.main.transform.position = new Vector3(xPos, Camera.main.transform.position.y, Camera.main.transform.position.z);
        }
        
        private void Awake()
        {
            MoveCamera();
        }

        private void OnValidate()
        {
            MoveCamera();
        }
    }
}
