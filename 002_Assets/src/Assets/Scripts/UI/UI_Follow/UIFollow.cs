/*
 * Keeps a screen-space marker pointing at a world target in every LateUpdate. Its position is the
 * target's viewport point clamped into an inner band of the screen, and its z rotation turns it
 * toward the target. The cursor and back icon show only while clamping has pulled the marker at
 * least a set screen distance away from the target's real screen point.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFollow : MonoBehaviour
{
    [SerializeField] [Range(0.5f, 1)]
    private float percentMax;

    [SerializeField] [Range(0f, 0.5f)] 
    private float percentMin;

    [SerializeField] 
    private float distance = 1f;

    [SerializeField]
    private GameObject target;

    [SerializeField]
    private Image imageCursor;

    [SerializeField]
    private Image imageBackIcon;

    [SerializeField]
    private Image imageIcon;

    private Camera _worldCamera;
    private RectTransform _rt;
    private Vector3 _worldPoint;

    public GameObject Target
    {
        set
        {
            target = value;
        }
    }

    private void Start()
    {
        _worldCamera = Camera.main;
        _rt = GetComponent<RectTransform>();
    }

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        // Vector2.Angle below uses only the x and y of this offset. The sign flip makes the angle
        // negative for targets to the right: a target straight right is 90 degrees from a camera
        // up of (0, 1), so the angle becomes -90 and the marker turns clockwise toward it.
        var direction = target.transform.position - _worldCamera.transform.position;

        // Compares this transform's position with the target's screen point. Once clamping moves
        // the marker at least distance away, the pointing cursor and the back icon appear.
        if (Vector2.Distance(transform.position, _worldCamera.WorldToScreenPoint(target.transform.position)) >= distance)
        {
            if (!imageCursor.isActiveAndEnabled)
            {
                imageCursor.enabled = true;
            }

            if (!imageBackIcon.isActiveAndEnabled)
            {
                imageBackIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            if (imageCursor.isActiveAndEnabled)
            {
                imageCursor.enabled = false;
            }

            if (imageBackIcon.isActiveAndEnabled)
            {
                imageBackIcon.gameObject.SetActive(false);
            }
        }

        var dir = 1;
        if (direction.x > 0)
        {
            dir *= -1;
        }

        var angle = dir * Vector2.Angle(_worldCamera.transform.up, direction);

        transform.eulerAngles = new Vector3(0, 0, angle);
        // The icon turns back by a quarter of the marker's angle, so -90 on the marker gives 22.5
        // on the icon.
        imageIcon.gameObject.transform.eulerAngles = new Vector3(0, 0, -angle / 4);

        var pos = _worldCamera.WorldToViewportPoint(target.transform.position);
        // Clamping to [percentMin, percentMax] keeps the marker inside the screen edge. For
        // example, with 0.1 and 0.9, a target at viewport x 1.3 is drawn at 0.9.
        pos = new Vector3(Mathf.Clamp(pos.x, percentMin, percentMax), Mathf.Clamp(pos.y, percentMin, percentMax), 0.0f);

        var screenPos = _worldCamera.ViewportToScreenPoint(pos);

        // A null camera is what Unity expects for screen-space overlay canvases.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_rt, screenPos, null, out _worldPoint);

        _rt.position = _worldPoint;
    }

    public void SetSpriteIcon(Sprite sprite)
    {
        // A null sprite keeps the icon's existing sprite, and UIFollowManager's default argument
        // passes null.
        if (sprite == null)
        {
            return;
        }

        imageIcon.sprite = sprite;
    }
}
