using UnityEngine;

/// <summary>
/// Transform extensions that change one axis of a position, scale or rotation and keep the
/// others. RectTransforms use them too.
/// </summary>
public static class ExtensionHelper
{
	#region Position
	public static void SetPositionX(this Transform t, float x)
	{
		Vector3 position = t.position;
		position.x = x;
		t.position = position;
	}

	public static void SetPositionY(this Transform t, float y)
	{
		Vector3 position = t.position;
		position.y = y;
		t.position = position;
	}

	public static void SetPositionZ(this Transform t, float z)
	{
		Vector3 position = t.position;
		position.z = z;
		t.position = position;
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 position = t.localPosition;
		position.x = x;
		t.localPosition = position;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 position = t.localPosition;
		position.y = y;
		t.localPosition = position;
	}

	public static void SetLocalPositionZ(this Transform t, float z)
	{
		Vector3 position = t.localPosition;
		position.z = z;
		t.localPosition = position;
	}
	#endregion

	#region Scale and Rotation
	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 scale = t.localScale;
		scale.x = x;
		t.localScale = scale;
	}

	public static void SetEulerZ(this Transform t, float z)
	{
		Vector3 euler = t.eulerAngles;
		euler.z = z;
		t.eulerAngles = euler;
	}

	/// <summary>
	/// Faces the unit along directionX as seen on screen: the local x scale keeps its size and
	/// takes the sign of directionX times the world flip (flipFromWorld.x is -1 when the client's
	/// field is mirrored, which also mirrors its children). A zero direction keeps the facing.
	/// </summary>
	public static void FlipFollowClientDirection(this Transform t, float directionX, Vector3 flipFromWorld)
	{
		if (directionX == 0f) return;

		float sign = (directionX > 0f ? 1f : -1f) * (flipFromWorld.x < 0f ? -1f : 1f);
		t.SetLocalScaleX(Mathf.Abs(t.localScale.x) * sign);
	}
	#endregion
}
