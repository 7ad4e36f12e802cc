/*
 * Plays the splash screens listed in StreamingAssets/Splash/config.csv before moving to the next
 * scene. Start parses the file into a queue, LoadSplashes turns every listed image into a sprite,
 * and ShowNextSplash then dequeues and fades in one splash at a time. Each splash either times out
 * or is skipped by a click, and both paths go through ClickSplash. When the queue is empty, the
 * next scene loads additively.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour
{
    [SerializeField] private Image logo;
    [SerializeField] private SceneField nextSceneToSplash;

    private Queue<SplashImage> _splashes;
    private Coroutine _splashCoroutine;
    private bool _canSkip;
    
    private void Awake()
    {
        _canSkip = false;
        PiratesPlayerProfile.Initialize();
        // Re-selects the currently active profile by its player name.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<PiratesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>().PlayerName);
    }

    private void Start()
    {
        _splashes = new Queue<SplashImage>();
        // Считать файл конфигурации заставок
        string[] lines = File.ReadAllLines(Path.Combine(Path.Combine(Application.streamingAssetsPath, "Splash"), "config.csv"));
        // Создание списка заставок
        foreach (var line in lines)
        {
            // Each line is name;seconds;stretch, for example logo.png;3;false; empty lines and
            // lines starting with # are skipped.
            if(line.Length == 0 || line[0] == '#') continue;
            var lineSplit = line.Split(new []{';'});
            SplashImage splash = new SplashImage
            {
                ImageName = lineSplit[0],
                Duration = float.Parse(lineSplit[1]),
                Stretch = bool.Parse(lineSplit[2])
            };
            _splashes.Enqueue(splash);
        }
        // Загрузка заставок
        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
    }

    public void ClickSplash()
    {
        // Clicks are ignored until the current splash has finished fading in, and only one click
        // counts per splash.
        if(!_canSkip)return;
        _canSkip = false;
        // Stops the running splash coroutine so its pending wait cannot advance the queue a second
        // time.
        if(_splashCoroutine!=null) StopCoroutine(_splashCoroutine);
        ShowNextSplashClick();
    }

    // Coroutines
    private IEnumerator LoadSplashes(IEnumerable<SplashImage> splashes)
    {
        // Iterates without dequeuing, so the queue still holds every splash for ShowNextSplash.
        foreach (var splash in splashes)
        {
           var localFile = new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Splash/" + splash.ImageName));
            yield return localFile;
            var texture = localFile.texture;
            splash.Image = Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), Vector2.zero);
        }

        _splashCoroutine = StartCoroutine(ShowNextSplash());
    }

    private void ShowNextSplashClick()
    {
        _splashCoroutine = StartCoroutine(ShowNextSplash());
    }
    
    private IEnumerator ShowNextSplash()
    {
        if (_splashes.Count <= 0)
        {
            SceneManager.LoadScene(nextSceneToSplash, LoadSceneMode.Additive);
            yield break;
        }

        var splash = _splashes.Dequeue();
        logo.sprite = splash.Image;
        if (splash.Stretch)
        {
            logo.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal,((RectTransform)transform).rect.width);
            logo.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical,((RectTransform)transform).rect.height);
        }
        else
        {
            logo.SetNativeSize();
        }
        logo.color = Color.white;
        float time = 0;
        // Fades the logo in from transparent over 0.2 seconds.
        while (time < 0.2f)
        {
            time += Time.deltaTime;
            logo.color = Color.Lerp(Color.clear, Color.white, time / 0.2f);
            yield return null;
        }
        _canSkip = true;
        // Real-time wait, so the duration ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(splash.Duration);
        if (_splashes.Count <= 0)
        {
            _canSkip = false;
            SceneManager.LoadScene(nextSceneToSplash, LoadSceneMode.Additive);
            yield break;
        }
        // Advances the same way a click does.
        ClickSplash();
    }

    // Структура Splash
    private class SplashImage
    {
        public string ImageName;
        public float Duration;
        /// <summary>
        /// Filled in by LoadSplashes from the loaded texture.
        /// </summary>
        public Sprite Image;
        // При = true, картинка растягивается на весь экран
        public bool Stretch;
    }
}
