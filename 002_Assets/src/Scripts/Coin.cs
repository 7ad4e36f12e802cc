/*
 * Animates one flying coin. It grows from zero to full scale along curveScale, then moves to a UI
 * target along curveMove, runs its arrival callback once and destroys itself. ScaleToMove starts
 * the chain.
 */
using System;
using System.Collections;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curveScale;
    [SerializeField]
    private AnimationCurve curveMove;

    private SpriteRenderer _image;

    private Action onFlyToResourceUI;

    /// <summary>
    /// Searches the children on every access.
    /// </summary>
    public SpriteRenderer Image => GetComponentInChildren<SpriteRenderer>();
    public Action OnFlyToResourceUI 
    {
        get => onFlyToResourceUI;
        set => onFlyToResourceUI = value;
    }

    public void ScaleToMove(float getRadiusTime, float timeMove, Transform endPoint)
    {
        StartCoroutine(CreateCoin(getRadiusTime, timeMove, endPoint));
    }

    private IEnumerator CreateCoin(float getRadiusTime, float timeMove, Transform endPoint)
    {
        float timer = 0,
            evaluate = 0;

        while (timer < getRadiusTime)
        {
            timer += Time.deltaTime;
            evaluate = curveScale.Evaluate(timer / getRadiusTime);

            // LerpUnclamped lets curve values outside 0 to 1 overshoot or undershoot the scale.
            gameObject.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, evaluate);
            yield return null;
        }

        StartCoroutine(MoveToPoint(endPoint, timeMove));
    }

    private IEnumerator MoveToPoint(Transform transformUIResource, float timeMove)
    {
        float time = 0, evaluate = 0;
        var startPoint = transform.position;

        while(time < timeMove)
        {
            time += Time.deltaTime;
            evaluate = time / timeMove;
            // The target's position is treated as screen coordinates and converted again every
            // frame, so the coin follows a moving target or camera.
            transform.position = Vector3.LerpUnclamped(startPoint, Camera.main.ScreenToWorldPoint(transformUIResource.position), curveMove.Evaluate(evaluate));
            // This is true only in the last frame, so the callback runs once. A timeMove of zero
            // or less skips the loop and never runs it.
            if(evaluate >= 1f)
            {
                OnFlyToResourceUI?.Invoke();
                onFlyToResourceUI = null;            
            }
            yield return null;
        }

        Destroy(gameObject);
    }
}
