/// <summary>
/// Mouse button numbers as Input.GetMouseButton expects them.
/// </summary>
public enum TouchMouseType
{
	Left = 0,
}
