/*
 * Packs two to four values into one float by clamping each to 0..1, quantizing it and placing the
 * results in separate bit fields of an integer. Each overload uses 24 bits in total, which a float
 * holds exactly, so the packed integer survives the conversion unchanged.
 */
using UnityEngine;

public static class Packer
{
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;
        w = w < 0 ? 0 : 1 < w ? 1 : w;
        // Six bits per channel with w highest. For example, x=1, y=0, z=0 and w=0.5 give 31<<18
        // plus 63, which is 8126527.
        return (Mathf.FloorToInt(w * 63) << 18) +
               (Mathf.FloorToInt(z * 63) << 12) +
               (Mathf.FloorToInt(y * 63) << 6) +
                Mathf.FloorToInt(x * 63);
    }

    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;
        return (Mathf.FloorToInt(z * 255) << 16) +
               (Mathf.FloorToInt(y * 255) << 8) +
                Mathf.FloorToInt(x * 255);
    }

    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        return (Mathf.FloorToInt(y * 4095) << 12) +
                Mathf.FloorToInt(x * 4095);
    }
}
