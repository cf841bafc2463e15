/*
 * AdjustColor shifts hue, saturation and lightness in 0–255 space and caches the result per input
 * colour. The other methods convert between RGB and HSV or HSL with every component, hue included,
 * in 0–1. RGBToHSV, RGBToHSL and HSLTAoRGBA log their results through Debug.Log. The cache is
 * static, so every caller shares it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UtilsColor
{
	/// <summary>
	/// Holds one entry per colour hash with the last adjustment applied to that colour; a call with
	/// different amounts overwrites it.
	/// </summary>
	private static Dictionary<int, TransformedColor> transformedColors = new Dictionary<int, TransformedColor>();

	private const float sqrtf_1_3 = 0.57735f;

	private const float Pr = .299f;

	private const float Pg = .587f;

	private const float Pb = .114f;

	public static Color AdjustColor(Color originalColor, float hueAdjust, float saturationAdjust, float lightnessAdjust)
	{

		// Near-zero alpha or all-zero amounts return the input unchanged and uncached.
		if (originalColor.a <= 0.0001f || (hueAdjust == 0 && saturationAdjust == 0 && lightnessAdjust == 0))
		{
			return originalColor;
		}

		int hash = originalColor.GetHashCode();

		if (transformedColors.ContainsKey(hash) && transformedColors[hash].hueOffset == hueAdjust && transformedColors[hash].saturationAdjustment == saturationAdjust && transformedColors[hash].lightnessAdjustment == lightnessAdjust)
		{
			return transformedColors[hash].transformedColorRGB;
		}
        

		float pixelr2 = originalColor.r * 255f;
		float pixelg2 = originalColor.g * 255f;
		float pixelb2 = originalColor.b * 255f;

		float pixelr = pixelr2;
		float pixelg = pixelg2;
		float pixelb = pixelb2;
		float pixelr3 = pixelr2;
		float pixelg3 = pixelg2;
		float pixelb3 = pixelb2;

		//hue
		if (hueAdjust != 0)
		{
			// Rotates the RGB vector about the gray diagonal by hueAdjust degrees. At 120 degrees
			// cos is -0.5 and sin about 0.866, so the matrix becomes a permutation: new r = b, new
			// g = r, new b = g.
			float cosA = Mathf.Cos(hueAdjust * Mathf.PI / 180);
			float sinA = Mathf.Sin(hueAdjust * Mathf.PI / 180);
			pixelr3 = pixelr; pixelg3 = pixelg; pixelb3 = pixelb;

			float[,] matrix = new float[3, 3];

			matrix[0, 0] = (cosA + (1 - cosA) / 3);
			matrix[0, 1] = (1f / 3 * (1 - cosA) - sqrtf_1_3 * sinA);
			matrix[0, 2] = (1f / 3 * (1 - cosA) + sqrtf_1_3 * sinA);
			matrix[1, 0] = (1f / 3 * (1 - cosA) + sqrtf_1_3 * sinA);
			matrix[1, 1] = (cosA + 1f / 3 * (1 - cosA));
			matrix[1, 2] = (1f / 3 * (1 - cosA) - sqrtf_1_3 * sinA);
			matrix[2, 0] = (1f / 3 * (1 - cosA) - sqrtf_1_3 * sinA);
			matrix[2, 1] = (1f / 3 * (1 - cosA) + sqrtf_1_3 * sinA);
			matrix[2, 2] = (cosA + 1f / 3 * (1 - cosA));

			pixelr = Mathf.Clamp(pixelr3 * matrix[0, 0] + pixelg3 * matrix[0, 1] + pixelb3 * matrix[0, 2], 0, 255);
			pixelg = Mathf.Clamp(pixelr3 * matrix[1, 0] + pixelg3 * matrix[1, 1] + pixelb3 * matrix[1, 2], 0, 255);
			pixelb = Mathf.Clamp(pixelr3 * matrix[2, 0] + pixelg3 * matrix[2, 1] + pixelb3 * matrix[2, 2], 0, 255);
		}

		if (saturationAdjust != 0)
		{

			pixelr3 = pixelr; pixelg3 = pixelg; pixelb3 = pixelb;

			// a_sat2 scales each channel's distance from P, the weighted brightness: -100
			// collapses to gray, 0 keeps the colour, +100 doubles the spread. These channels are
			// not clamped.
			float a_sat2 = (saturationAdjust + 100) / 100f;
			float P = Mathf.Sqrt(pixelr3 * pixelr3 * Pr + pixelg3 * pixelg3 * Pg + pixelb3 * pixelb3 * Pb);

			pixelr = P + (pixelr3 - P) * a_sat2;
			pixelg = P + (pixelg3 - P) * a_sat2;
			pixelb = P + (pixelb3 - P) * a_sat2;
		}
		if (lightnessAdjust != 0)
		{
			pixelr3 = pixelr; pixelg3 = pixelg; pixelb3 = pixelb;
			// lightnessAdjust is a percent of 255 added to every channel, so +10 adds 25.5 before
			// clipping.
			float val = lightnessAdjust / 100;
			pixelr = Mathf.Clamp(pixelr3 + 255f * val, 0, 255f);//clip
			pixelg = Mathf.Clamp(pixelg3 + 255f * val, 0, 255f);
			pixelb = Mathf.Clamp(pixelb3 + 255f * val, 0, 255f);
		}

		Color newColor = new Color(pixelr / 255f, pixelg / 255f, pixelb / 255f, originalColor.a);

		transformedColors[hash] = new TransformedColor(hueAdjust, saturationAdjust, lightnessAdjust, newColor);

		return newColor;
	}

	/// <summary>
	/// Picks the largest channel and its sextant offset: 4 for blue, 2 for green, 0 for red. Ties
	/// fall through to green, then red.
	/// </summary>
	public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
	{

		// easy cases
		if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r)
		{
			RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
		}
		else if (rgbColor.g > rgbColor.r)
		{
			RGBToHSVHelper(2, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
		}
		else
		{
			RGBToHSVHelper(0, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
		}

		Debug.Log("Converting - RGB (" + rgbColor.r + "," + rgbColor.g + "," + rgbColor.b + ") -> HSV (" + H + "," + S + "," + V + ")");
	}

	/// <summary>
	/// V is the dominant channel, S is the spread over V, and H = (offset + (colorone -
	/// colortwo)/spread)/6, wrapped by +1 when negative. Blue (0,0,1) gives H about 0.667 with S 1
	/// and V 1, and black returns all zeros.
	/// </summary>
	static void RGBToHSVHelper(float offset, float dominantcolor, float colorone, float colortwo, out float H, out float S, out float V)
	{
		V = dominantcolor;
		if (V != 0)
		{
			float small = 0;
			if (colorone > colortwo)
			{
				small = colortwo;
			}
			else
			{
				small = colorone;
			}

			float diff = V - small;

			if (diff != 0)
			{
				S = diff / V;
				H = offset + ((colorone - colortwo) / diff);
			}
			else
			{
				S = 0;
				H = offset + (colorone - colortwo);
			}

			H = H / 6; if (H < 0) { H = H + 1; }
		}
		else
		{
			S = 0; H = 0;
		}
	}

	/// <summary>
	/// The sector floor(H*6) plus one selects the case. Case 7 repeats case 1, so H = 1 wraps to
	/// red, and case 0 repeats case 6. H 0.5 with S and V 1 gives case 4: r 0, g 1, b 1, cyan. Any
	/// other sector leaves black.
	/// </summary>
	public static Color HSVTAoRGBA(float H, float S, float V, float a = 1f)
	{

		Color rgbColor = Color.white;
		if (S == 0)
		{
			rgbColor.r = V;
			rgbColor.g = V;
			rgbColor.b = V;
		}
		else if (V == 0)
		{
			rgbColor.r = 0;
			rgbColor.g = 0;
			rgbColor.b = 0;
		}
		else
		{

			rgbColor.r = 0;
			rgbColor.g = 0;
			rgbColor.b = 0;
			float fMax = H * 6;

			int iMax = (int)Mathf.Floor(fMax);
			float f = fMax - iMax;
			float p = V * (1 - S);
			float q = V * (1 - S * f);
			float t = V * (1 - S * (1 - f));

			int iSwitch = iMax;
			switch (iSwitch + 1)
			{

				case 0:
					rgbColor.r = V;
					rgbColor.g = p;
					rgbColor.b = q;
					break;
				case 1:
					rgbColor.r = V;
					rgbColor.g = t;
					rgbColor.b = p;
					break;
				case 2:
					rgbColor.r = q;
					rgbColor.g = V;
					rgbColor.b = p;
					break;
				case 3:
					rgbColor.r = p;
					rgbColor.g = V;
					rgbColor.b = t;
					break;
				case 4:
					rgbColor.r = p;
					rgbColor.g = q;
					rgbColor.b = V;
					break;
				case 5:
					rgbColor.r = t;
					rgbColor.g = p;
					rgbColor.b = V;
					break;
				case 6:
					rgbColor.r = V;
					rgbColor.g = p;
					rgbColor.b = q;
					break;
				case 7:
					rgbColor.r = V;
					rgbColor.g = t;
					rgbColor.b = p;
					break;
			}
			rgbColor.r = Mathf.Clamp(rgbColor.r, 0f, 1f);//clip
			rgbColor.g = Mathf.Clamp(rgbColor.g, 0f, 1f);//clip
			rgbColor.b = Mathf.Clamp(rgbColor.b, 0f, 1f);//clip
		}

		rgbColor.a = a;

		return rgbColor;

	}

	/// <summary>
	/// l is the mid-range of max and min. s divides the spread by max+min when l is at most 0.5,
	/// else by 2-max-min. Hue adds 6 when red dominates and g &lt; b, so it stays non-negative
	/// before the division by 6.
	/// </summary>
	public static void RGBToHSL(Color rgbaColor, out float h, out float s, out float l)
	{
		float[] vals = new float[3];
		float r = vals[0] = rgbaColor.r;
		float g = vals[1] = rgbaColor.g; ;
		float b = vals[2] = rgbaColor.b;

        //Max
        float max = Mathf.Max(vals);

		//Min
		float min = Mathf.Min(vals);

		h = (max + min) * .5f;
		s = h;
		l = h;

		if (max == min)
		{
			h = s = 0;
		}
		else
		{
			float d = max - min;
			s = l > 0.5 ? d / (2 - max - min) : d / (max + min);

			if (max == r)
			{
				h = (g - b) / d + (g < b ? 6 : 0);
			}
			else if (max == g)
			{
				h = (b - r) / d + 2;
			}
			else if (max == b)
			{
				h = (r - g) / d + 4;
			}
			h = h / 6;
		}

		Debug.Log("Converting - RGB (" + rgbaColor.r + "," + rgbaColor.g + "," + rgbaColor.b + ") -> HSL (" + h + "," + s + "," + l + ")");

	}

	/// <summary>
	/// Hn is scaled to degrees for the chroma and sextant formulas. Hn 0.5, Sn 1, Ln 0.5 gives c 1,
	/// x 1, m 0, and 180 degrees takes the 180–240 branch to (0,1,1), cyan. Degrees at or above 360
	/// use the last branch, and results are not clamped.
	/// </summary>
	public static Color HSLTAoRGBA(float Hn, float Sn, float Ln, float a = 1f)
	{

		float H = Hn * 360;//[0, 360]
		float S = Sn;//[0, 1]
		float L = Ln;//[0, 1]

		float c = (1f - Mathf.Abs(2 * L - 1)) * S;
		float x = c * (1f - Mathf.Abs((H / 60f) % 2f - 1f));
		float m = L - (c * .5f);//m = L - c/2;

		float r = 0, g = 0, b = 0;

		if (H < 60)//if(0<=H<60)
		{
			r = c;
			g = x;
			b = 0;
		}
		else if (H < 120)//if(60<=H<120)
		{
			r = x;
			g = c;
			b = 0;
		}
		else if (H < 180)//if(120<=H<180)
		{
			r = 0;
			g = c;
			b = x;
		}
		else if (H < 240)//if(180<=H<240)
		{
			r = 0;
			g = x;
			b = c;
		}
		else if (H < 300)//if(240<=H<300)
		{
			r = x;
			g = 0;
			b = c;
		}
		else//if(300<=H<360) 
		{
			r = c;
			g = 0;
			b = x;
		}

		float R = r + m;
		float G = g + m;
		float B = b + m;

		Debug.Log("Converting - HSL (" + H + "," + S + "," + L + ") -> RGB (" + R + "," + G + "," + B + ")");

		return new Color(R, G, B, a);

	}

	private static float hue2rgb(float p, float q, float t)
	{
		//Clamp t
		Debug.Log("hue2rgb(" + p + "," + q + "," + t + ")");
		if (t < 0) t += 1f;
		if (t > 1) t -= 1f;

		if (t < 0)
		{
			return p + (q - p) * 6f * t;

		}
		else if (t < 0)
		{
			return q;
		}
		else if (t < 0)
		{

			return p + (q - p) * (0f - t) * 6f;

		}
		else
		{
			return p;
		}
	}

}
