/*
 * Plays the countdown before a battle level starts. Each sprite in listFigures pops in, then fades
 * while growing, and is removed. After the last one, the level is marked started and a BattleShip
 * tutorial event with indexEventTutor is dispatched.
 */
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Обратный отсчет до старта уровня.
/// </summary>
public class StartToFigures : SceneSingleton<StartToFigures>
{
    [SerializeField] private float timeAnimation = 0.5f;
    [SerializeField] private int indexEventTutor;
    [SerializeField] private List<Sprite> listFigures;
    [SerializeField] private AnimationCurve openCurve;
    
    private Image _imageFigures;
    protected override void Init()
    {
        _imageFigures = GetComponent<Image>();
        transform.localScale = Vector3.zero;
    }

    public void StartFigures()
    {
        StartCoroutine(AnimationFigures());
    }
    
    private IEnumerator AnimationFigures()
    {
        float time = 0;
        _imageFigures.sprite = listFigures.First();
        _imageFigures.color = Color.white;

        while (time < timeAnimation)
        {
            time += Time.deltaTime;
            // LerpUnclamped lets the curve overshoot 1 for a bounce; with timeAnimation 0.5, the
            // pop takes 0.5 seconds and the fade 0.25.
            transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, openCurve.Evaluate(time/timeAnimation));
            yield return null;
        }

        time = 0;

        while (time < timeAnimation / 2)
        {
            time += Time.deltaTime;
            _imageFigures.color = Color.Lerp(Color.white, Color.clear ,openCurve.Evaluate(time/(timeAnimation/2)));
            transform.localScale = Vector3.LerpUnclamped(Vector3.one, new Vector3(2,2,2), openCurve.Evaluate(time/(timeAnimation/2)));
            yield return null;
        }
        
        // The serialized list is consumed as the countdown plays; three sprites at 0.5 take about
        // 2.25 seconds.
        listFigures.Remove(listFigures.First());
        
        if (listFigures.Count == 0)
        {
            transform.localScale = Vector3.zero;
            // Setting Started releases waits such as CrewEnergy's refill loop.
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.BattleShip,indexEventTutor));
            
            yield break;
        }
        
        StartCoroutine(AnimationFigures());
    }
}
