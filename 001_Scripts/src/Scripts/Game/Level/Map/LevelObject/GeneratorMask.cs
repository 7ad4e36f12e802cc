/*
 * Gives a SpriteMask on the same object a solid white 300 by 300 texture as its sprite, built once
 * in Awake; without a SpriteMask it does nothing.
 */
using UnityEngine;
using System.Linq;

namespace Belmera.Game.LevelObject
{
    class GeneratorMask : MonoBehaviour
    {
        private SpriteMask _spriteMask;
        private void Awake()
        {
            _spriteMask = GetComponent<SpriteMask>();
            if (_spriteMask == null)
            {
                return;
            }

            var mask = GenerateMask();
            // The pivot is the centre and there are 100 pixels per unit, so the mask covers 3 by 3
            // world units.
            _spriteMask.sprite = Sprite.Create(mask, new Rect(0f, 0f, mask.width, mask.height), new Vector2(0.5f, 0.5f), 100);
        }

        private Texture2D GenerateMask()
        {
            var maskWidth = 300;
            var maskHeight = 300;

            var mask = new Texture2D(width : maskWidth, height: maskHeight);
            
            var maskColors = Enumerable.Repeat(Color.white, maskWidth*maskHeight).ToArray();

            mask.SetPixels(maskColors);
            mask.Apply();
            return mask;
        }
    }
}
