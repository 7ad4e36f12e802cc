/*
 * A confirmation dialog for saving the current wallpaper. Show(path) opens it, keeps the folder
 * and puts it into the localized message in place of %PATH%. Ok asks Wallpapers to copy the file
 * there and then closes.
 */
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using Belmera.Utils.Singleton;

namespace Main
{
    public class WallpaperConfirmation : Window
    {
        [SerializeField]
        private Wallpapers wallpapers;

        [SerializeField]
        private TextMeshProUGUI text;

        [SerializeField]
        [LocalizationKey]
        private string localeKey;

        private string _documentPath;

        public void Show(string path)
        {
            Show();
            // The folder is kept after the base Show so that Ok can use it.
            _documentPath = path;
            string message = LocalizationManager.Instance.GetString(localeKey);
            message = message.Replace("%PATH%", path);
            text.text = message;
        }

        public void Ok()
        {
            wallpapers.SaveWallpaper(_documentPath);
            Close();
        }
    }
}
