/// <summary>
/// Gives a card instant press feedback: the button sound and a visible highlight frame on pointer
/// down, cleared on pointer up.
/// </summary>
public class TouchHandler : PineGameObject, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
	{
		public EquippmentSlotGUI EquippmentSlot;

		public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioController.Instance.PlayButtonSound();

			EquippmentSlot.SetHightLight(true);
		}

		public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
		{
			EquippmentSlot.SetHightLight(false);
		}
	}
