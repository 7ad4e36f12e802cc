/*
 * Drives the loading screen. On startup it waits for the main menu load that ScreenSizeManager
 * holds back, activates it and plays a short fill animation before hiding. On later scene switches
 * it reappears, tracks load progress in the bar's first half and finishes the second half with the
 * same animation.
 */
using Belmera.Common.Events;
using Belmera.Common.SceneManagement;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Profile;
using GameCursor;

public class Preloader : ApplicationSingleton<Preloader>
{
    [SerializeField] private Image progress;

    protected override void Init()
    {
        PiratesPlayerProfile.Initialize();
        SceneSingleton<EventManager>.Instance.AddEventListener<SceneSwitcherEvent>(OnSceneSwitcherEvent);
        StartCoroutine(ActivateMenu());
    }

    private IEnumerator ActivateMenu()
    {
        // Unity async loads with activation disabled stop at 0.9 progress, so this waits for the
        // menu to be fully loaded; the null-conditional covers the operation not being created
        // yet.
        yield return new WaitUntil(() => SceneSingleton<ScreenSizeManager>.Instance.AsyncOperation?.progress >= 0.9f);
        StartCoroutine(FakeAnimation(true));
        SceneSingleton<ScreenSizeManager>.Instance.AsyncOperation.allowSceneActivation = true;
        SceneManager.UnloadSceneAsync(0);
    }

    private void OnSceneSwitcherEvent(SceneSwitcherEvent sceneSwitcherEvent)
    {
        switch (sceneSwitcherEvent.EventSubtype)
        {
            case SceneSwitcherEventType.SCENE_SWITCH:
                progress.fillAmount = 0;
                gameObject.SetActive(true);
                SceneSingleton<CursorManager>.Instance.Muffle(false);
                break;
            case SceneSwitcherEventType.SWITCH_COMPLETE:
                if (isActiveAndEnabled)
                {
                    StartCoroutine(FakeAnimation());
                }
                break;
            case SceneSwitcherEventType.SWITCH_PROGRESS:
                if (sceneSwitcherEvent.Progress > progress.fillAmount)
                {
                    // Real progress fills at most half the bar; FakeAnimation fills the rest.
                    progress.fillAmount = sceneSwitcherEvent.Progress / 2;
                }
                break;
        }
    }

    private IEnumerator FakeAnimation(bool isUnloadScene = false)
    {
        progress.fillAmount = 0.5f;
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.1f);

        // Starting at 0.5 and adding 0.08 every 0.1 real seconds takes seven steps, about 0.7
        // seconds.
        while (progress.fillAmount < 1)
        {
            yield return wait;
            progress.fillAmount += 0.08f;
        }

        gameObject.SetActive(false);
        SceneSingleton<CursorManager>.Instance.Muffle(true);
        if(isUnloadScene)SceneManager.UnloadSceneAsync(1);
    }
}
