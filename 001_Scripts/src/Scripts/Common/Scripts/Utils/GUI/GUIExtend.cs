/*
 * Draws an IMGUI label with a one-pixel outline. The text is drawn four times in the outline
 * style, offset diagonally, and then once at the given position in the main style. Styles left
 * null default to white text and a black outline.
 */
using UnityEngine;

namespace Belmera.Utils
{
    public static class GUIExtend
    {
        public static void LabelOutlined(
            Rect position,
            string text,
            GUIStyle mainStyle = null,
            GUIStyle outlineStyle = null)
        {
            mainStyle ??= new GUIStyle {normal = {textColor = Color.white}};
            outlineStyle ??= new GUIStyle {normal = {textColor = Color.black}};

            GUI.Label(new Rect(position.x - 1, position.y -1, position.width, position.height), text, outlineStyle);
            GUI.Label(new Rect(position.x + 1, position.y -1, position.width, position.height), text, outlineStyle);
            GUI.Label(new Rect(position.x -1, position.y + 1, position.width, position.height), text, outlineStyle);
            GUI.Label(new Rect(position.x + 1, position.y + 1, position.width, position.height), text, outlineStyle);
            
            // The main label is drawn last so it sits on top of the outline copies.
            GUI.Label(position, text, mainStyle);
        }
    }
}
