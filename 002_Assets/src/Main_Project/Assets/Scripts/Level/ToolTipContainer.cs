/*
 * Adds tooltip content by cloning a text or image template under the given parent, or under this
 * object when none is given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace  Level
{
    public class ToolTipContainer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Image image;

        /// <summary>
        /// Метод установки текста
        /// </summary>
        /// <param name="textToTolTip"></param> Установка текста во всплывающее меню
        /// <param name="colorText"></param> Цвет текста
        /// <param name="parent"></param> Родитель  тултипа
        /// <param name="fontSize"></param> Размер фонта
        public void SetText(string textToTolTip, Color colorText, int fontSize = -1, Transform parent = null)
        {
            var inst = Instantiate(text, parent == null ? transform : parent);
            // The verbatim string splits on a literal backslash followed by n, so escaped line
            // breaks in localized text become real ones.
            var listStringInText = textToTolTip.Split(new[] {@"\n"}, System.StringSplitOptions.None);

            for (int i = 0; i < listStringInText.Length; i++)
            {
                // Each piece gets a newline after it, so text A\nB yields "A", newline, "B",
                // newline.
                inst.text += listStringInText[i] + "\n";
            }

            inst.color = colorText;
            // -1 keeps the template's font size.
            if (fontSize != -1)
            {
                inst.fontSize = fontSize;
            }
        }

        public void SetImage(Sprite sprite, Transform parent = null)
        {
            var img = Instantiate(image, parent == null ? transform : parent);

            img.sprite = sprite;
            img.preserveAspect = true;
            // Resizes the image to the sprite's own pixel size.
            img.SetNativeSize();
        }
    }
}
