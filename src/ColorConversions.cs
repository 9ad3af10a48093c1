using UnityEngine;

public static class ColorConversions {

	/// <summary>
	///  Converts RGB > HSL
	/// </summary>
	/// <param name="r">value of red (255)</param>
	/// <param name="g">value of green (255)</param>
	/// <param name="b">value of blue (255)</param>
	/// <param name="hue">hue value</param>
	/// <param name="saturation">saturation value</param>
	/// <param name="luminance">luminance value</param>
	public static void RGB_to_HSL(float r, float g, float b, ref float hue, ref float saturation, ref float luminance) {
		// The compound assignments scale r, g and b to 0..1 in place, so the max and the hue
		// branches below compare the scaled values.
		float minRGB = Mathf.Min(r /= 255, Mathf.Min(g /= 255, b /= 255));
		float maxRGB = Mathf.Max(r, Mathf.Max(g, b));
		float delMax = maxRGB - minRGB;

		luminance = (maxRGB + minRGB) / 2;

		// Grey input (all channels equal, black and white too) has delMax zero: saturation and
		// hue are zero rather than divisions by zero.
		if (delMax == 0)
			saturation = 0;
		else if (luminance < .5f)
			saturation = delMax / (maxRGB + minRGB);
		else
			saturation = delMax / (2 - maxRGB - minRGB);

		// Hue comes out in sixths of the wheel before the multiply by 60; adding 6 when g < b
		// keeps the red sector positive, e.g. r=1, g=0, b=0.5 gives -0.5 + 6 = 5.5, which becomes
		// 330.
		if (delMax == 0)
			hue = 0;
		else if (r == maxRGB)
			hue = (g - b) / delMax + (g < b ? 6 : 0);
		else if (g == maxRGB)
			hue = (b - r) / delMax + 2;
		else
			hue = (r - g) / delMax + 4;

		hue *= 60;
	}

	/// <summary>
	///  Converts HSL > RGB
	/// </summary>
	/// <param name="hue">hue value (0 - 360)</param>
	/// <param name="saturation">saturation value (0 - 1.0)</param>
	/// <param name="luminance">luminance value (0 - 1.0)</param>
	/// <param name="red">red value reference (0 - 255)</param>
	/// <param name="green">green value reference (0 - 255)</param>
	/// <param name="blue">blue value reference (0 - 255)</param>
	public static void HSL_to_RGB(float hue, float saturation, float luminance, ref float red, ref float green, ref float blue) {
		float maxChannel, minChannel;

		// C# % keeps the sign, so -30 % 360 is -30 and the next line lifts it to 330.
		hue %= 360;
		hue += (hue < 0 ? 360 : 0);

		saturation = (saturation < 0) ? 0 : ((saturation > 1) ? 1 : saturation);
		luminance = (luminance < 0) ? 0 : ((luminance > 1) ? 1 : luminance);

		// maxChannel and minChannel are the upper and lower channel bounds; for luminance 0.5 and
		// saturation 1, maxChannel = 1 and minChannel = 0.
		maxChannel = (luminance <= .5f) ? luminance * (1 + saturation) : luminance + saturation - luminance * saturation;
		minChannel = 2 * luminance - maxChannel;

		// Red and blue sample the hue wheel 120 degrees either side of green.
		red = HueToChannel255(hue + 120, minChannel, maxChannel);
		green = HueToChannel255(hue, minChannel, maxChannel);
		blue = HueToChannel255(hue - 120, minChannel, maxChannel);
	}

	/// <summary>
	/// Only one wrap is applied, which is enough for the inputs here because hue is already in
	/// 0..360 and the offsets are at most 120.
	/// </summary>
	private static float HueToChannel(float h, float minChannel, float maxChannel) {
		if (h > 360)
			h -= 360;
		else if (h < 0)
			h += 360;

		return h < 60 ? (minChannel + (maxChannel - minChannel) * h / 60) : ((h < 180) ? maxChannel : ((h < 240) ? (minChannel + (maxChannel - minChannel) * (240 - h) / 60) : minChannel));
	}

	private static float HueToChannel255(float h, float minChannel, float maxChannel) {
		// Returns a rounded 0..255 channel value, not a 0..1 fraction.
		return Mathf.Round(HueToChannel(h, minChannel, maxChannel) * 255);
	}
}
