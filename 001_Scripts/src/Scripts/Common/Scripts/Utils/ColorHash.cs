/*
 * Turns a string into a color that is the same for the same input, and caches each result in a
 * static dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Belmera.Utils
{
    public static class ColorHash
    {
        private static readonly Dictionary<string, Color> ColorsHashDictionary = new Dictionary<string, Color>();

        public static Color GetHashColor(string inputString)
        {
            if (ColorsHashDictionary.ContainsKey(inputString))
            {
                return ColorsHashDictionary[inputString];
            }

            // The character codes are summed, so strings with the same characters in a different
            // order get the same color.
            var sum = inputString.Select(character => (double) character).Sum();

            // The culture's own separator is used so that float.Parse reads the built text under
            // the current culture.
            var decimalPoint = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Each channel takes the sine of the sum plus an offset, pads its text to seven
            // characters, keeps the text from index 6 on, and parses it as the fraction after
            // "0.".
            var r = float.Parse($"0{decimalPoint}{System.Math.Sin(sum + 1).ToString().PadLeft(7, '0').Substring(6)}");
            var g = float.Parse($"0{decimalPoint}{System.Math.Sin(sum + 2).ToString().PadLeft(7, '0').Substring(6)}");
            var b = float.Parse($"0{decimalPoint}{System.Math.Sin(sum + 3).ToString().PadLeft(7, '0').Substring(6)}");

            ColorsHashDictionary.Add(inputString, new Color(r, g, b));
            return ColorsHashDictionary[inputString];
        }
    }
}
