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
            _documentPath = path;
            string str = LocalizationManager.Instance.GetString(localeKey);
            str = str.Replace("%PATH%", path);
            text.text = str;
        }

        public void Ok()
        {
            wallpapers.SaveWallpaper(_documentPath);
            Close();
        }
    }
}
