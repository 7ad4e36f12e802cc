/*
 * Displays the level's current count of one resource and animates when that count changes. The
 * text refreshes on enable, on start and whenever Resource is assigned. It listens for
 * ResourceValueEvent for its resource: without an icon it pulses the text at once, and with an
 * icon it waits 0.1 s, then pulses both unless IsFlyResource is set. StartAnimationResource clears
 * that flag again.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceIndicator : MonoBehaviour
{
    [SerializeField] private AnimationCurve curve;

    [SerializeField] private Image imageIcon;

    [SerializeField] private Resource resource;

    [SerializeField] private TextMeshProUGUI textCountResource;

    private bool _isFlyResource = false;
    private TopPanel.ResourceManager _resourceManager;
    private Color _colorStart;
    /// <summary>
    /// While this is true, the delayed update after a value event does nothing; calling
    /// StartAnimationResource resets it.
    /// </summary>
    public bool IsFlyResource
    {
        get => _isFlyResource;
        set => _isFlyResource = value;
    }
    public Resource Resource
    {
        get => resource;
        set
        {
            resource = value;
            UpdateResource();
        }
    }
    private void OnEnable()
    {
        UpdateResource();
    }

    private void Start()
    {
        EventManager.Instance.AddEventListener<ResourceValueEvent>(OnResources);
        
        // Start runs after the first OnEnable, so the text's original color is captured here and
        // restored after each text pulse.
        _colorStart = textCountResource.color;

        UpdateResource();
    }
    public void StartAnimationResource()
    {
        if (imageIcon != null)
        {
            StartCoroutine(AnimationResource());
        }

        StartAnimationUpdateText();
        _isFlyResource = false;
    }
    protected virtual void StartAnimationUpdateText()
    {
        StartCoroutine(AnimationText());
    }
    private IEnumerator AnimationResource()
    {
        var time = 0.0f;
        var progress = 0.0f;
        
        const float timeAnimation = 0.2f;


        while (time < timeAnimation)
        {
            // Unscaled time keeps the pulse running when the game's time scale is 0.
            time += Time.unscaledDeltaTime;

            // The curve value is both the target scale and the lerp factor, which gives a scale of
            // 1 + (p - 1) * p. So p = 0.5 gives 0.75, p = 1 gives 1, and p = 2 gives 3.
            progress = curve.Evaluate(time / timeAnimation);
            imageIcon.transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * progress, progress);

            yield return null;
        }
    }

    private IEnumerator AnimationText()
    {
        var isUpdateText = false;

        var time = 0.0f;
        var progress = 0.0f;
        var interpolation = 0.0f;
        
        const float timeAnimation = 0.2f;

        // Green marks the change during the 0.2 s pulse, after which the start color returns.
        textCountResource.color = Color.green;

        while (time < timeAnimation)
        {
            time += Time.unscaledDeltaTime;

            progress = time / timeAnimation;
            
            interpolation = curve.Evaluate(progress);
            
            textCountResource.transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * interpolation, interpolation);

            // The new count is written once, at the halfway point (about 0.1 s in), so the number
            // changes while the text is scaled.
            if (progress >= 0.5f && !isUpdateText)
            {
                isUpdateText = true;
                UpdateResource();
            }

            yield return null;
        }

        textCountResource.color = _colorStart;
    }

    protected virtual void OnResources(ResourceValueEvent resourceValueEvent)
    {
        // StartCoroutine fails on an inactive object, so inactive indicators skip the animation
        // and OnEnable refreshes the text later.
        if (resource == null || !gameObject.activeInHierarchy)
        {
            return;
        }

        if (resourceValueEvent.Target.Resource != resource)
        {
            return;
        }

        if (imageIcon == null)
        {
            StartAnimationUpdateText();
            return;
        }
        StartCoroutine(DelayToResource());
    }

    private IEnumerator DelayToResource()
    {
        yield return new WaitForSeconds(0.1f);

        if (!_isFlyResource)
        {
            StartAnimationResource();
        }
    }
    private void UpdateResource()
    {
        if (resource == null)
        {
            return;
        }
        
        // Reads the live count from the level singleton rather than the event's value.
        var valueResource = Belmera.Game.Level.Level.Instance.GetResourceCount(resource);

        UpdateTextCountResource(valueResource);
    }

    private void UpdateTextCountResource(float valueResource)
    {
        textCountResource.text = valueResource.ToString();

        if (imageIcon != null)
        {
            imageIcon.enabled = true;
            imageIcon.sprite = resource.SpriteResource;
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnResources);
    }
}
