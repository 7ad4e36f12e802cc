/*
 * Owns window and screen setup for the whole application. Init takes an exclusive lock file to
 * keep a single running instance, records the monitor's aspect ratio, applies the profile's
 * fullscreen or windowed resolution, starts loading the main menu scene in the background and
 * retitles the window through user32 calls. The held menu load is exposed through AsyncOperation
 * so the preloader can activate it. SetSizeCamera reads the aspect ratio stored by the resolution
 * step.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using Profile;
#region ScreenSizeManager

public class ScreenSizeManager : ApplicationSingleton<ScreenSizeManager>
{
    [SerializeField] private SceneField sceneMainMenu;
    
    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowText(IntPtr hwnd, string lpString);
    
    /// <summary>
    /// Monitor aspect ratio, defaulting to 4:3; windowed mode overwrites it with the clamped
    /// target.
    /// </summary>
    private static float _factAspectRatio = 1.3333333f;
    private static float _targetAspectRatio = 1.3333333f;
    private static int _windowWidth = 0;
    private static int _windowHeight = 0;
    private static string _windowName;
    
    private static Stream _stream;

    private AsyncOperation _asyncOperation;
    public AsyncOperation AsyncOperation => _asyncOperation;
    protected override void Init()
    {
        string fileLock = Path.Combine(ProfileManager.ProfilesPath, "unique.tmp");
        try
        {
            // FileShare.None makes a second instance's open throw, which lands in the catch and
            // quits; the stream stays open until OnDestroy closes it.
            _stream = File.Open(fileLock, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            if (!_stream.CanWrite)
                Application.Quit();
        }
        catch (Exception e)
        {
            Application.Quit();
        }
        
        _windowName = Application.productName;
        _factAspectRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
        StartCoroutine(DoCheckScreenSize());
        StartCoroutine(AsyncMenu());
        SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
    }

    public void CheckScreenSize()
    {
        StartCoroutine(DoCheckScreenSize());
    }

    public void SetSizeCamera()
    {
        // A 16:9 screen (1.78) gets size 5.4 and a 4:3 screen (1.33) gets 6.4; exactly 1.5 leaves
        // the camera unchanged.
        if (_factAspectRatio > 1.5f)
        {
            Camera.main.orthographicSize = 5.4f;
        }
        else if (_factAspectRatio < 1.5f)
        {
            Camera.main.orthographicSize = 6.4f;
        }
    }
    
    private void SetWindowTitle(string title)
    {
        // The window is found by its current title, so the stored name must be updated to the new
        // title for the next lookup to succeed.
        SetWindowText(FindWindow(null, _windowName), title);
        _windowName = title;
    }
    
    private IEnumerator DoCheckScreenSize(bool next = false)
    {
        PiratesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
        // костыль:  нужный размер окна устанавливаеться со второго раза
        Screen.SetResolution(1024, 768, false);
        Screen.SetResolution(1920, 1080, true);
        
        if (profile.Fullscreen)
        {
            Screen.fullScreen = true;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            // Width follows the clamped ratio: a 2560x1080 monitor (2.37) clamps to 16:9 and gets
            // 1920x1080.
            _targetAspectRatio = Mathf.Clamp(_factAspectRatio, 4f / 3f, 16f / 9f);
            Screen.SetResolution((int)(Screen.currentResolution.height * _targetAspectRatio), Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
        }
        else
        {
            Screen.fullScreen = false;
            Screen.fullScreenMode = FullScreenMode.Windowed;
            // On a 1920x1080 monitor the window is 768 high and 1365 wide; on a 900-high monitor
            // it is 700 high.
            _windowHeight = Mathf.Min(768, Screen.currentResolution.height - 200);
            _targetAspectRatio = Mathf.Clamp(_factAspectRatio, 4f / 3f, 16f / 9f);
            _factAspectRatio = _targetAspectRatio;
            _windowWidth = (int) (_windowHeight * _targetAspectRatio);
            Screen.SetResolution(_windowWidth, _windowHeight, FullScreenMode.Windowed);
        }
        
        yield return null;
    }

    protected override void OnDestroy()
    {
        if (_stream == null)
            return;
        _stream.Close();
    }
    
    private IEnumerator AsyncMenu()
    {
        yield return new WaitForSeconds(0.1f);
        _asyncOperation = SceneManager.LoadSceneAsync(sceneMainMenu, LoadSceneMode.Additive);
        // Activation is held back so the loaded menu stays hidden until the preloader sets
        // allowSceneActivation.
        _asyncOperation.allowSceneActivation = false;
        while (_asyncOperation.isDone)
        {
            yield return new WaitForSeconds(1);
        }
    }
}
#endregion ScreenSizeManager
