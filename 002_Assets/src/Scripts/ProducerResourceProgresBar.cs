/*
 * Drives the progress bar and icon of the parent resource value producer from its events. Start
 * shows the first resource's icon and an empty bar, Filling tracks progress, and Produced flies a
 * coin for that resource to its indicator. For producers whose time is at most 0.3 the bar is not
 * updated. Instead, a Start the level cannot afford stops the producer and hands this object to
 * the UI follow manager. SetPosition and ClosedIndicatorResource are public hooks that move or
 * hide the bar.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class ProducerResourceProgresBar : MonoBehaviour
{
    [SerializeField] 
    private FlyResource flyResource;
    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private Sprite startSprite;
    [SerializeField]
    private Sprite stopSprite;
    [SerializeField]
    private Image filling;

    private Image _backGround;
    private ResourceValueProducerComponent _resourceValueProducerComponent;

    /// <summary>
    /// Icon sprite set in the scene, restored when production is stopped.
    /// </summary>
    private Sprite _startIconSprite;
    /// <summary>
    /// Local position captured in Start; SetPosition(true) returns here, and false places the bar
    /// at its parent's origin.
    /// </summary>
    private Vector3 _startPosition;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueProducerComponentEvent>(OnCurrentResourceValueProducer);
        _backGround = GetComponent<Image>();
        _startIconSprite = imageIcon.sprite;
        _resourceValueProducerComponent = GetComponentInParent<ResourceValueProducerComponent>();
        _startPosition = transform.localPosition;
    }

    public void SetPosition(bool isStartPosition)
    {
        if (isStartPosition)
        {
            transform.localPosition = _startPosition;
        }       
        else
        {
            transform.localPosition = Vector3.zero;
        }
    }

    public void ClosedIndicatorResource()
    {
        _backGround.enabled = false;
        filling.gameObject.SetActive(false);
    }

    private void StopProducerResource()
    {
        _resourceValueProducerComponent.StopProducer();
        filling.gameObject.SetActive(true);
        _backGround.enabled = true;
        _backGround.sprite = stopSprite;
        filling.fillAmount = 0f;
        imageIcon.sprite = _startIconSprite;
    }

    private void FillingImageIcon(Sprite spriteIcon)
    {
        if(imageIcon == null)
        {
            return;
        }
        imageIcon.sprite = spriteIcon;
    }

    private void FillingImage(float normalize)
    {
        filling.fillAmount = normalize;
    }

    /// <summary>
    /// Every resource must be held in at least its absolute amount, so a negative amount acts as a
    /// cost: an amount of -5 with 3 held returns false. An empty list returns true.
    /// </summary>
    private bool AllowToProducer(List<ResourceValue> resource)
    {
        for (int i = 0; i < resource.Count; i++)
        {
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource[i].Resource) < Mathf.Abs(resource[i].Amount))
            {
                return false;
            }
        }
        return true;
    }

    private void OnCurrentResourceValueProducer(ResourceValueProducerComponentEvent resourceValueProducerComponentEvent)
    {
        if(resourceValueProducerComponentEvent.Target != _resourceValueProducerComponent ||
            _resourceValueProducerComponent == null)
        {
            return;
        }

        // Short cycles skip bar updates entirely. Only an unaffordable Start is acted on; every
        // other event in this branch is ignored.
        if (resourceValueProducerComponentEvent.Target.GetTimeProducer() <= 0.3f)
        {
            if (resourceValueProducerComponentEvent.EventSubtype == ResourceValueProducerComponentEventType.Start && !AllowToProducer(resourceValueProducerComponentEvent.Target.ResourceValues))
            {
                StopProducerResource();
                SceneSingleton<UIFollowManager>.Instance.ActivateUIFollow(gameObject, imageIcon.sprite);
                return;
            }
            return;
        }

        switch (resourceValueProducerComponentEvent.EventSubtype)
        {
            case ResourceValueProducerComponentEventType.Start:

                // First() needs at least one resource value, and only the first is shown.
                var resourceValue = resourceValueProducerComponentEvent.Target.ResourceValues.First();

                FillingImageIcon(resourceValue.Resource.SpriteResource);
                filling.gameObject.SetActive(true);
                _backGround.sprite = startSprite;
                _backGround.enabled = true;
                filling.fillAmount = 0f;
                // Removes any follow marker left by an earlier unaffordable start.
                SceneSingleton<UIFollowManager>.Instance.DisableUIFollow(gameObject);

                break;

            case ResourceValueProducerComponentEventType.Produced:       
                var  resource = resourceValueProducerComponentEvent.Target.ResourceValues.First().Resource;
                // The coin starts at this bar's transform rather than at the level object.
                flyResource.CreateCoinsResourceIndicator(resource, transform);
                filling.fillAmount = 0f;
                break;

            case ResourceValueProducerComponentEventType.Filling:
                FillingImage(resourceValueProducerComponentEvent.Target.Progress);
                break;
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueProducerComponentEvent>(OnCurrentResourceValueProducer);
        // Also disables any UI follow still active for this object.
        SceneSingleton<UIFollowManager>.Instance?.DisableUIFollow(gameObject);
    }
}
