/*
 * Places a UI element 100 units above a screen point and pulls it back inside the screen when its
 * sizeX by sizeY box would cross an edge. The result goes to the transform and to pointUI.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ScreenLimiterUI : Belmera.Utils.Singleton.SceneSingleton<ScreenLimiterUI>
{
    [SerializeField] private float percentLimiter;
    
    protected override void Init()
    {
    }

    public void CalculatePositionLimiter(Transform transformGameObject, Vector3 positionUI, float sizeX, float sizeY,
        ref Vector2 pointUI)
    {
        float halfSizeX = sizeX / 2;
        float halfSizeY = sizeY / 2;
        Vector3 startPosition = positionUI;
        positionUI += Vector3.up * 100f;
        // The upward shift leaves x untouched, so this fires when x is under half the width: x 50
        // with width 200 moves to 150.
        if (positionUI.x - halfSizeX < 0)
        {
            positionUI = startPosition;
            positionUI += Vector3.right * (startPosition.x < halfSizeX ? halfSizeX : startPosition.x);
        }
        else if (positionUI.x + halfSizeX > Screen.width)
        {
            positionUI = startPosition;
            positionUI += Vector3.left * (Screen.width - startPosition.x < halfSizeX ? halfSizeX : Screen.width - startPosition.x);
        }

        if (positionUI.y - halfSizeY < 0)
        {
            positionUI.y = startPosition.y;
            positionUI += Vector3.up * (startPosition.y < halfSizeY ? halfSizeY : startPosition.y);
        }
        else if (positionUI.y + halfSizeY > Screen.height)
        {
            positionUI.y = startPosition.y;
            // Near the top, for example with height 1080, half size 150 and y 900, the point is
            // moved down by 180 to 720.
            positionUI += Vector3.down * (Screen.height - startPosition.y < halfSizeY ? halfSizeY : Screen.height - startPosition.y);
        }

        transformGameObject.position = positionUI;
        pointUI = positionUI;
    }
}
