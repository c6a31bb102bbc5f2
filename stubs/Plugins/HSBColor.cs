// Stand-in for the HSBColor plug-in type (only what src/ calls): a colour as hue, saturation, brightness and
// alpha, each 0..1, converted from and to Color.
using System;
using UnityEngine;

/// <summary>
/// ToColor keeps only the fractional part of h, so a hue of 1.25 gives the same colour as 0.25. A
/// saturation of zero or less gives grey at brightness b.
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Math.Max(color.r, Math.Max(color.g, color.b));
		float min = Math.Min(color.r, Math.Min(color.g, color.b));
		float delta = max - min;
		float hue = 0f;
		if (delta > 0f)
		{
			if (max == color.r) hue = (color.g - color.b) / delta;
			else if (max == color.g) hue = 2f + (color.b - color.r) / delta;
			else hue = 4f + (color.r - color.g) / delta;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
	}

	public Color ToColor()
	{
		float hue = h - MathF.Floor(h);
		if (s <= 0f) return new Color(b, b, b, a);
		float sector = hue * 6f;
		int i = (int)sector % 6;
		float f = sector - MathF.Floor(sector);
		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));
		switch (i)
		{
		case 0: return new Color(b, t, p, a);
		case 1: return new Color(q, b, p, a);
		case 2: return new Color(p, b, t, a);
		case 3: return new Color(p, q, b, a);
		case 4: return new Color(t, p, b, a);
		default: return new Color(b, p, q, a);
		}
	}
}
