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
        float vx = sizeX / 2;
        float vy = sizeY / 2;
        Vector3 aa = positionUI;
        positionUI += Vector3.up * 100f;
        if (positionUI.x - vx < 0)
        {
            positionUI = aa;
            positionUI += Vector3.right * (aa.x < vx ? vx : aa.x);
        }
        else if (positionUI.x + vx > Screen.width)
        {
            positionUI = aa;
            positionUI += Vector3.left * (Screen.width - aa.x < vx ? vx : Screen.width - aa.x);
        }

        if (positionUI.y - vy < 0)
        {
            positionUI = aa;
            positionUI += Vector3.up * (aa.y < vy ? vy : aa.y);
        }
        else if (positionUI.y + vy > Screen.height)
        {
            positionUI = aa;
            positionUI += Vector3.down * (Screen.height - aa.y < vy ? vy : Screen.height - aa.y);
        }

        transformGameObject.position = positionUI;
        pointUI = positionUI;
    }
}
