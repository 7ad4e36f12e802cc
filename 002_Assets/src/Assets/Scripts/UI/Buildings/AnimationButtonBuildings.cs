/*
 * Radial building menu: Open pops a circle at this object and each button at its own point, and
 * Close shrinks them again. Both first stop all running coroutines, so an opening and a closing
 * never drive the same scale at once. Open also shows the task panel, plays a sound and lets each
 * ItemTasksBuildings refresh its price and click listener. It sends one tutorial click event at
 * once and another when the circle finishes growing.
 */
using Level.Tutorial;
using Common;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.View;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AnimationButtonBuildings : MonoBehaviour
{
    [SerializeField] private AudioData audioData;
    [SerializeField] private int indexClickToTutorialOpen;
    [SerializeField] private int indexClickToTutorialStartOpen;
    [SerializeField] private AnimationCurve openCurve;
    [SerializeField] private float timeAnimation = 0.25f;
    [SerializeField] private GameObject taskBuildings;
    [SerializeField] private Transform[] points;
    [SerializeField] private List<GameObject> listGameObjectButton;
    [SerializeField] private Image imageCircle;
    [SerializeField] private ProducerResourceProgresBar producerResourceProgresBar;

    private bool _isClose = true;

    private void Start()
    {
        // The circle stays invisible until the first Open.
        imageCircle.transform.localScale = Vector3.zero;
    }

    public void Open()
    {
        if (producerResourceProgresBar != null)
        {
            producerResourceProgresBar.SetPosition(false);
        }

        if (!taskBuildings.activeInHierarchy)
        {
            taskBuildings.SetActive(true);
        }

        if (audioData != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
        }

        StopAllCoroutines();
        StartCoroutine(Animation_Open(imageCircle.transform, transform.position));

        for (int i = 0; i < listGameObjectButton.Count; i++)
        {
            // points needs at least as many entries as listGameObjectButton, because button i
            // appears at points[i].
            StartCoroutine(Animation_Open(listGameObjectButton[i].transform, points[i].position));
            var itemTasksBuildings = listGameObjectButton[i].GetComponent<ItemTasksBuildings>();

            itemTasksBuildings?.FillingButtonEvent();
        }

        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, indexClickToTutorialStartOpen));

        _isClose = false;
    }

    public void Close()
    {
        // _isClose makes repeated Close calls do nothing until Open runs again. Open has no such
        // guard and simply restarts the animations.
        if (_isClose) return;

        if (producerResourceProgresBar != null)
        {
            producerResourceProgresBar.SetPosition(true);
        }

        _isClose = true;

        StopAllCoroutines();

        StartCoroutine(Animation_Close(imageCircle.transform, transform.position));

        for (int i = 0; i < listGameObjectButton.Count; i++)
        {
            StartCoroutine(Animation_Close(listGameObjectButton[i].transform, points[points.Length-1].position));
        }
    }

    private IEnumerator Animation_Open(Transform item, Vector3 endPos)
    {
        float time = 0;

        item.transform.position = endPos;

        item.localScale = Vector3.zero;

        // With timeAnimation 0.25 and 0.1 s frames, the curve is read at 0.4, 0.8 and 1.2, and
        // then the loop ends, so the last scale is read past the curve's end. LerpUnclamped lets
        // curve values above 1 grow the item beyond full size.
        while (time <= timeAnimation)
        {
            time += Time.deltaTime;

            item.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, openCurve.Evaluate(time / timeAnimation));

            yield return null;
        }

        // Only the circle's coroutine sends this event, and only if it runs to the end without
        // being stopped by another Open or Close.
        if (item != imageCircle.transform) yield break;
        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, indexClickToTutorialOpen));

    }

    private IEnumerator Animation_Close(Transform item, Vector3 endPos)
    {
        float time = 0;

        item.localScale = Vector3.one;

        while (time <= timeAnimation)
        {
            time += Time.deltaTime;

            // Lerp clamps its fraction, so the scale stays between one and zero.
            item.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, EasingFunction.EaseOutCirc(0, 1, time / timeAnimation));

            yield return null;
        }
    }
}
