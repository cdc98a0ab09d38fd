/*
 * Maps a Unity Color back to its BoatColor by checking the palette colours in turn. The first
 * match wins, and any colour outside the palette, such as Color.clear, falls through to Black.
 */
using UnityEngine;

public static class BoatColorConvert
{
    public static BoatColor ToBoatColor(this Color color)
    {
             if(color == Color.red) return BoatColor.Red;
        else if(color == Color.blue) return BoatColor.Blue;
        else if(color == Color.green) return BoatColor.Green;
        else if(color == Color.yellow) return BoatColor.Yellow;
        else if(color.r == 0.5f && color.g == 0 && color.b == 1) return BoatColor.Purple;
        else if(color == Color.cyan) return BoatColor.Cyan;
        else if(color.r == 1 && color.g == 0.5f && color.b == 0) return BoatColor.Orange;
        else if(color.r == 0.8f && color.g == 0.5f && color.b == 1) return BoatColor.Pink;
        else if(color == Color.black) return BoatColor.Black;
        else if(color == Color.white) return BoatColor.White;
        return BoatColor.Black;
    }
}
