/*
 * A wallpaper gallery that lists the jpg files in StreamingAssets/Wallpapers, loads them as
 * sprites in the background, and lets the player page through them and save them. Awake fixes the
 * file list and a sprite array of the same length. Start launches a coroutine that fills the array
 * in list order. _currentIndex ties the shown sprite to the file that SaveWallpaper copies, and
 * saving goes through the confirmation window.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;

namespace Main
{
    public class Wallpapers : Window
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private WallpaperConfirmation _confirmationWindow;

        private string[] _wallpapersNames;
        private Sprite[] _wallpapers;

        private int _currentIndex;

        private void Awake()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Wallpapers");
            // Matching uses the lowercased name ending in "jpg", so "A.JPG" is included but
            // ".jpeg" files are not.
            _wallpapersNames = Directory.GetFiles(path, "*.*").Where(file => file.ToLower().EndsWith("jpg")).ToArray();
            // Slots stay null until the coroutine fills them.
            _wallpapers = new Sprite[_wallpapersNames.Length];
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(LoadImages());
        }

        private IEnumerator LoadImages()
        {
            int i;
            // Each file load is awaited before the next one starts.
            for (i = 0; i < _wallpapersNames.Length; i++)
            {
                string fileName = _wallpapersNames[i];

                WWW localFile = new WWW("file://" + fileName);
                yield return localFile;
                // The 1x1 size is only a starting size; LoadImageIntoTexture resizes the texture
                // to the loaded image.
                var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                localFile.LoadImageIntoTexture(tex);

                // A pivot of Vector2.zero places the sprite's origin at its bottom-left corner.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                _wallpapers[i] = sprite;

                EventManager.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.RefreshDescription));
            }
        }

        public override void Show()
        {
            base.Show();
            ShowCurrent();
        }

        /// <summary>
        /// Wraps around in both directions: with 4 files, index 0 moved by -1 becomes 3, and index
        /// 3 moved by +1 becomes 0. A step larger than one that passes an end lands on the opposite
        /// end.
        /// </summary>
        public void Scroll(int direction)
        {
            _currentIndex += direction;

            if (_currentIndex < 0)
            {
                _currentIndex = _wallpapersNames.Length - 1;
            }
            else if (_currentIndex > _wallpapersNames.Length - 1)
            {
                _currentIndex = 0;
            }

            ShowCurrent();
        }

        public void SaveWallpaper()
        {
            string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // As with soundtracks, macOS uses Personal/Documents, and the product name below is
            // reduced to letters, digits and whitespace.
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                documentsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
            }

            string productName = Application.productName;

            for (int i = productName.Length - 1; i >= 0; i--)
            {
                if (!char.IsLetterOrDigit(productName[i]) && !char.IsWhiteSpace(productName[i]))
                {
                    productName = productName.Remove(i, 1);
                }
            }

            documentsFolder = Path.Combine(documentsFolder, productName);

            _confirmationWindow.Show(documentsFolder);
        }

        public void SaveWallpaper(string documentsPath)
        {
            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            // Copies the original file at the current index, keeps its file name and overwrites
            // any existing copy.
            File.Copy(_wallpapersNames[_currentIndex], Path.Combine(documentsPath, Path.GetFileName(_wallpapersNames[_currentIndex])), true);
        }

        private void ShowCurrent()
        {
            // preserveAspect keeps the wallpaper's proportions inside the Image rect.
            _image.preserveAspect = true;
            _image.sprite = _wallpapers[_currentIndex];
        }
    }
}
