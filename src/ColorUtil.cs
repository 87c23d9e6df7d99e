using System.Globalization;
using UnityEngine;

public static class ColorUtil
{
    public static Color HexToColor(this string hex)
    {
        hex = hex.TrimStart('#');
        float a = hex.Length >= 8 ? HexByte(hex, 6) : 1f;
        return new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4), a);
    }

    private static float HexByte(string hex, int index)
    {
        return byte.Parse(hex.Substring(index, 2), NumberStyles.HexNumber) / 255f;
    }
}
