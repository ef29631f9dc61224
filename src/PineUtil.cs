using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared constants and small helpers for strings, geometry and time.
/// </summary>
public static class PineUtil
{
	#region Constants
	/// <summary>
	/// Transparent black, the end value of fade-outs.
	/// </summary>
	public static readonly Color COLOR_ZERO_ALPHA = new Color(0f, 0f, 0f, 0f);
	public static readonly Vector3 VECTOR_3_ONE = Vector3.one;
	public static readonly Vector3 VECTOR_3_ZERO = Vector3.zero;
	#endregion

	#region Strings
	/// <summary>
	/// Joins the parts in order; null parts add nothing.
	/// </summary>
	public static string CreateStrings(params string[] parts)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < parts.Length; i++)
		{
			builder.Append(parts[i]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Wraps text in a rich-text colour tag, e.g. "&lt;color=#00FF00FF&gt;12&lt;/color&gt;".
	/// </summary>
	public static string CreateRichTextColorString(string text, Color32 color)
	{
		return CreateStrings("<color=#", color.r.ToString("X2"), color.g.ToString("X2"), color.b.ToString("X2"), color.a.ToString("X2"), ">", text, "</color>");
	}

	/// <summary>
	/// Replaces every format placeholder in text (e.g. "[lv1]") with the coloured value.
	/// </summary>
	public static string CreateRichTextColorString(string text, string format, string value, Color color)
	{
		return text.Replace(format, CreateRichTextColorString(value, (Color32)color));
	}
	#endregion

	#region Geometry
	/// <summary>
	/// Angle in degrees (-180..180, counter-clockwise from +x) of the direction from one point to
	/// another, for a z rotation that points a sprite at its target.
	/// </summary>
	public static float GetRotationAnim(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// count points evenly spaced on a circle of the given radius around the origin, the first on
	/// +x.
	/// </summary>
	public static Vector3[] GetArrangePositionCircle(int count, float radius)
	{
		Vector3[] positions = new Vector3[count];
		float step = 2f * Mathf.PI / count;
		for (int i = 0; i < count; i++)
		{
			positions[i] = new Vector3(Mathf.Cos(step * i) * radius, Mathf.Sin(step * i) * radius, 0f);
		}
		return positions;
	}

	/// <summary>
	/// Apex of the isosceles triangle on the base from a to b (z ignored), to the left of a→b, with
	/// a height of strength times the base length. Used as a Bézier control point.
	/// </summary>
	public static Vector3 GetThirdPointOfTriangle(Vector3 a, Vector3 b, float strength)
	{
		Vector3 middle = (a + b) * 0.5f;
		Vector3 normal = new Vector3(a.y - b.y, b.x - a.x, 0f);
		return middle + normal * strength;
	}

	/// <summary>
	/// True if the segment (x0, y0)-(x1, y1) touches the axis-aligned rectangle given by its
	/// minimum and maximum corners (Liang-Barsky clipping).
	/// </summary>
	public static bool CheckLineIntersectRectangle(float x0, float y0, float x1, float y1, float minX, float minY, float maxX, float maxY)
	{
		float dx = x1 - x0;
		float dy = y1 - y0;
		float tMin = 0f;
		float tMax = 1f;
		float[] p = { -dx, dx, -dy, dy };
		float[] q = { x0 - minX, maxX - x0, y0 - minY, maxY - y0 };

		for (int i = 0; i < 4; i++)
		{
			if (p[i] == 0f)
			{
				// Parallel to this edge: outside it means no intersection.
				if (q[i] < 0f) return false;
			}
			else
			{
				float t = q[i] / p[i];
				if (p[i] < 0f)
				{
					if (t > tMax) return false;
					if (t > tMin) tMin = t;
				}
				else
				{
					if (t < tMin) return false;
					if (t < tMax) tMax = t;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// True if both vectors point the same way (parallel, not opposite); a zero vector has no
	/// direction and gives false.
	/// </summary>
	public static bool VectorsSameDirection(Vector3 a, Vector3 b)
	{
		if (a.sqrMagnitude < Mathf.Epsilon || b.sqrMagnitude < Mathf.Epsilon) return false;
		return Vector3.Dot(a.normalized, b.normalized) > 1f - 0.0001f;
	}

	public static float RoundFloatTo2Digit(float value)
	{
		return Mathf.Round(value * 100f) / 100f;
	}
	#endregion

	#region Screen and Time
	/// <summary>
	/// True for screens near 4:3 (tablets), whichever way round.
	/// </summary>
	public static bool Is4x3Resolution()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		if (shortSide <= 0f) return false;
		return Mathf.Abs(longSide / shortSide - 4f / 3f) < 0.05f;
	}

	/// <summary>
	/// Offset of the device's time zone from GMT, e.g. "+07:00".
	/// </summary>
	public static string GetGMTTimeWithStringFormat()
	{
		TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
		return CreateStrings(offset < TimeSpan.Zero ? "-" : "+", offset.Duration().ToString(@"hh\:mm"));
	}

	/// <summary>
	/// Local hour of the day, e.g. "14h", to see when players open the game.
	/// </summary>
	public static string GetTimeZoneAnalytic()
	{
		return CreateStrings(DateTime.Now.Hour.ToString("00"), "h");
	}
	#endregion
}
