/*
 * Declares an empty MovieClipColorizer class and TransformedColor, a plain holder that stores an
 * RGB colour next to a hue offset and saturation and lightness adjustments.
 */
using UnityEngine;

public class MovieClipColorizer {}

public class TransformedColor{
	public Color transformedColorRGB;
	public float hueOffset;
	public float saturationAdjustment;
	public float lightnessAdjustment;
	
	public TransformedColor(float hueOffset, float saturationAdjustment, float lightnessAdjustment, Color transformedColorRGB)
	{
		this.hueOffset = hueOffset;
		
		this.transformedColorRGB = transformedColorRGB;
		this.saturationAdjustment = saturationAdjustment;
		this.lightnessAdjustment = lightnessAdjustment;
	}
}
