/*
 * Draws a strip on the field UI whose width follows a limit position from the field controller.
 * Initialize caches the rect transform and both images' starting sizes. UpdateFieldGUI, called
 * with a frame time, resizes the blue image only while display is on; DisplayRedArea turns display
 * on and HideRedArea turns it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class FieldGUI : PineGameObject 
{
	public RectTransform FieldRectTransform{ get;private set; }
	public RectTransform RedAreaImg;
	public RectTransform BlueAreaImg;

	public float SCALE_UNIT;

	private Vector2 _MaxRedAreaSize;
	private Vector2 _MaxBlueAreaSize;

	private bool _IsDisplay = false;

	public void Initialize()
	{
		FieldRectTransform = GetComponent<RectTransform>();
		_IsDisplay = false;

		_MaxRedAreaSize = RedAreaImg.sizeDelta;
		_MaxBlueAreaSize = BlueAreaImg.sizeDelta;
	}

	public void UpdateFieldGUI(float updateTime)
	{
		if(_IsDisplay)
		{
			Vector3 displayPos = GameManagerController.Instance.Field_GC.LimitPos;
			UpdateBlueAreaSize(displayPos);
		}
	}

	public void DisplayRedArea()
	{
		_IsDisplay = true;
		BlueAreaImg.GetComponent<Image> ().color = Color.white * 0.8f;

	}

	public void HideRedArea()
	{
		_IsDisplay = false;
		BlueAreaImg.GetComponent<Image> ().color = Color.white * 0f;
	}

	private void UpdateRedAreaSize(Vector3 position)
	{
		Vector2 sizeDelta = new Vector2();
		sizeDelta.x = (RedAreaImg.position.x - position.x)*100;
		sizeDelta.y = RedAreaImg.sizeDelta.y;

		RedAreaImg.sizeDelta = sizeDelta;
	}

	private void UpdateBlueAreaSize(Vector3 position)
	{
		Vector2 sizeDelta = new Vector2();
		// The width is the world-unit distance times 100; e.g. a limit x of 3.5 and an image x of
		// 1.0 give 250. The height is kept.
		sizeDelta.x = (position.x - BlueAreaImg.position.x)*100;
		sizeDelta.y = BlueAreaImg.sizeDelta.y;
	
		BlueAreaImg.sizeDelta = sizeDelta;
	}
}
