/// <summary>
/// Routes a touch on the deck area to the deck button closest to the pointer. It compares squared
/// distances to avoid square roots, then passes that button's index to the card tab.
/// </summary>
public class DeckTouchAreaController : PineGameObject
{
	public CardTabGUIController CardTabGUI_GC;
	public UnityEngine.RectTransform[]	DeckCardBtns;

	public void OnTouchDown()
	{
		UnityEngine.Vector3 mousePosition = UnityEngine.Input.mousePosition;

		int btnLength	= DeckCardBtns.Length;
		// Starts at int.MaxValue as a float so the first finite distance replaces it. closeIndex
		// stays -1 only when DeckCardBtns is empty, and then nothing is pressed.
		float length = 2147483647f;
		int closeIndex = -1;
		for(int i = 0 ; i < btnLength ; ++i)
		{
			UnityEngine.RectTransform deckTr		= DeckCardBtns[i];
			UnityEngine.Vector3 deckPos 			= deckTr.transform.position;
			UnityEngine.Vector3 dis					= deckPos - mousePosition ;
			float squareDis							= dis.sqrMagnitude;
			if(squareDis < length)
			{
				length		= squareDis;
				closeIndex	= i;
			}
		}

		if(closeIndex > -1)
			TouchButton(closeIndex);
	}

	private void TouchButton(int index)
	{
		CardTabGUI_GC.OnDeckPressed(index);
	}
}
