/*
 * Shows three resource indicators, configured from an AcceptabilityResource's low, middle and high
 * triggers, and slides and fades the whole container in or out. Start gathers every child image,
 * text and ResourceIndicator, and FillingResource then binds each indicator's resource and its
 * CheckBackEvent start and stop events. OpenCloseContainerResource remembers the open position
 * when closing, so opening can return to it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceContainer : MonoBehaviour
{
    [SerializeField] private List<ResourceIndicator> listResourceIndicator;

    [SerializeField] private AcceptabilityResource acceptabilityResource;
    [SerializeField] private float timeAnimation = 0.45f;

    private List<Image> _listImages;
    private List<TextMeshProUGUI> _listTextMeshProGUI;
    private Color _colorTextMeshPro;

    private Vector3 _pointStart = Vector3.zero;

    public AcceptabilityResource AcceptabilityResource
    {
        set => acceptabilityResource = value;
    }

    private void Start()
    {
        _listTextMeshProGUI = new List<TextMeshProUGUI>();
        _listTextMeshProGUI.AddRange(GetComponentsInChildren<TextMeshProUGUI>());

        // The first text's color is cached as the color all texts fade back to on open.
        _colorTextMeshPro = _listTextMeshProGUI.First().color;
        
        _listImages = new List<Image>();
        _listImages.AddRange(GetComponentsInChildren<Image>());

        // Child indicators are appended after the serialized ones, and FillingResource uses only
        // the first three entries.
        listResourceIndicator.AddRange(GetComponentsInChildren<ResourceIndicator>());

        FillingResource();
    }

    public void OpenCloseContainerResource(bool isOpen)
    {
        // Closing stores the current position and moves to local (0, 100, 0). Opening returns to
        // the stored position, which is Vector3.zero if the container was never closed.
        var endPoint = Vector3.zero + new Vector3(0f, 100f, 0f);
        if (!isOpen)
        {
            _pointStart = transform.localPosition;
        }

        StartCoroutine(Animation(isOpen ? _pointStart : endPoint, isOpen));
    }

    private IEnumerator Animation(Vector3 endPoint, bool isOpen)
    {
        var time = 0f;
        var progress = 0f;

        var startPoint = transform.localPosition;

        // Start colors come from the first image and the first text only, and every element lerps
        // from those.
        var startColorImage = _listImages.First().color;
        var startColorText = _listTextMeshProGUI.First().color;

        while (time < timeAnimation)
        {
            // This uses scaled time, so a zero time scale freezes the animation. Lerp clamps the
            // last frame's progress when it goes above 1.
            time += Time.deltaTime;

            progress = time / timeAnimation;

            for (int i = 0; i < _listImages.Count; i++)
            {
                _listImages[i].color = Color.Lerp(startColorImage, isOpen ? Color.white : Color.clear, progress);
            }

            for (int i = 0; i < _listTextMeshProGUI.Count; i++)
            {
                _listTextMeshProGUI[i].color =
                    Color.Lerp(startColorText, isOpen ? _colorTextMeshPro : Color.clear, progress);
            }

            transform.localPosition = Vector3.Lerp(startPoint, endPoint, progress);

            yield return null;
        }
    }

    /// <summary>
    /// Needs at least three indicators and an acceptabilityResource with all three triggers.
    /// Indices 0, 1 and 2 map to low, middle and high.
    /// </summary>
    private void FillingResource()
    {
        listResourceIndicator[0].Resource = acceptabilityResource.LowResourceTrigger.ResourceLow;
        listResourceIndicator[0].GetComponent<CheckBackEvent>().SetEvents(
            acceptabilityResource.LowResourceTrigger.StartTriggerResourceLow,
            acceptabilityResource.LowResourceTrigger.StopTriggerResourceLow);

        listResourceIndicator[1].Resource = acceptabilityResource.MiddleResourceTrigger.ResourceMiddle;
        listResourceIndicator[1].GetComponent<CheckBackEvent>().SetEvents(
            acceptabilityResource.MiddleResourceTrigger.StartTriggerResourceMiddle,
            acceptabilityResource.MiddleResourceTrigger.StopTriggerResourceMiddle);

        listResourceIndicator[2].Resource = acceptabilityResource.HighResourceTrigger.ResourceHigh;
        listResourceIndicator[2].GetComponent<CheckBackEvent>().SetEvents(
            acceptabilityResource.HighResourceTrigger.StartTriggerResourceHigh,
            acceptabilityResource.HighResourceTrigger.StopTriggerResourceHigh);
    }
}
