/*
 * Packs a colour's RGB bytes into an int as 0xRRGGBB and back; alpha is dropped on packing and set
 * to 255 on unpacking.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static int toInt(this Color self)
	{
		Color32 color32 = self;
		
		int hex = 0;
		// Color32(255, 128, 0), for example, gives 0xFF0000 | 0x8000 | 0 = 0xFF8000.
		hex |= (color32.r << 16);
		hex |= (color32.g << 8);
		hex |= (color32.b << 0);
		
		return hex;
	}
	
	public static Color fromInt(this int color)
	{
		byte r = (byte)((color >> 16) & 0xFF);
		byte g = (byte)((color >> 8) & 0xFF);
		byte b = (byte)((color >> 0) & 0xFF);
		
		return new Color32(r, g, b, 255);
	}
}
