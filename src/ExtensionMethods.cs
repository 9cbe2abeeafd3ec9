/*
 * Formats a Color's RGB channels as six uppercase hex digits in square brackets and drops alpha,
 * so white gives [FFFFFF].
 */
using System;
using UnityEngine;

public static class ExtensionMethods 
{
    public static string Hex (this Color color) 
    {
        byte r = (byte)(color.r * 255);
        byte g = (byte)(color.g * 255);
        byte b = (byte)(color.b * 255);
            
        return "[" + String.Format("{0:X2}{1:X2}{2:X2}", r, g, b) + "]";
    }        
}
