/*
 * Circular ease-out: value 0 gives start, 1 gives end, and 0.5 is about 87% along.
 */
using UnityEngine;

namespace Common
{
    public static class EasingFunction
    {
        public static float EaseOutCirc(float start, float end, float value)
        {
            value--;
            return (end - start) * Mathf.Sqrt(1 - value * value) + start;
        }
    }
}
