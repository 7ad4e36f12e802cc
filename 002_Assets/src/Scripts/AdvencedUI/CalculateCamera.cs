using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps an orthographic camera's view inside a rectangle of size _limitation centred on the
/// origin, taking orthographicSize as half the view height and that times the pixel aspect ratio as
/// half the width.
/// </summary>
public static class CalculateCamera
{
    public static Vector3 GetCalculateZone(Vector3 vector3, Camera _camera, Vector2 _limitation)
    {
        float x = vector3.x;
        float aspectRatio = AspectRatio(_camera);
        
        // Example: limit width 30, size 5 and aspect 2 give a half-width of 10; x = 8 reaches 18,
        // past 15, so the excess 3 moves x to 5, and x = -8 moves to -5.
        if (vector3.x + _camera.orthographicSize * aspectRatio > _limitation.x / 2 || vector3.x - _camera.orthographicSize * aspectRatio < -_limitation.x / 2)
        {
            x = Mathf.Abs(vector3.x) + _camera.orthographicSize * aspectRatio - _limitation.x / 2;
            if (vector3.x + _camera.orthographicSize * aspectRatio > _limitation.x / 2)
            {
                vector3.x -= x;
            }
            else
            {
                vector3.x += x;
            }
        }
        
        float y = vector3.y;
        // Same correction on y, where the half-height is orthographicSize alone.
        if (vector3.y + _camera.orthographicSize > _limitation.y / 2 || vector3.y - _camera.orthographicSize < -_limitation.y / 2)
        {
            y = Mathf.Abs(vector3.y) + _camera.orthographicSize - _limitation.y / 2;
            if (vector3.y + _camera.orthographicSize > _limitation.y / 2)
            {
                vector3.y -= y;
            }
            else
            {
                vector3.y += y;
            }
        }

        return new Vector3(vector3.x, vector3.y, vector3.z);
    }

    /// <summary>
    /// Passes through each delta component only on an axis where the view at startPoint already
    /// crosses the limit, and zero otherwise.
    /// </summary>
    public static Vector2 CheckZoneCollider(Vector2 startPoint, Vector2 delta, Camera _camera, Vector2 _limitation)
    {
        float X = 0;
        float aspectRatio = AspectRatio(_camera);
        
        if (startPoint.x + _camera.orthographicSize * aspectRatio > _limitation.x / 2 || startPoint.x - _camera.orthographicSize * aspectRatio < -_limitation.x / 2)
        {
            X = delta.x;
        }
        
        float Y = 0;
        if (startPoint.y + _camera.orthographicSize > _limitation.y / 2 || startPoint.y - _camera.orthographicSize < -_limitation.y / 2)
        {
            Y = delta.y;
        }

        return new Vector2(X, Y);
    }

    private static float AspectRatio(Camera _camera)
    {
        // The float cast keeps the fraction: 1920 by 1080 gives about 1.78 instead of 1.
        return (float)_camera.pixelWidth / _camera.pixelHeight;
    }
}
