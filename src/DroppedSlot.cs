/// <summary>
/// Drop target on an equipment card that turns a finished drag into a call to the card tab's
/// SetSlot. It reads the dragged card from DragHandeler.ItemBeingDragged, which is still set
/// because Unity sends OnDrop before OnEndDrag. A drop of one scroll-view card onto another, or one
/// bottom slot onto another, does nothing here.
/// </summary>
public class DroppedSlot : PineGameObject, UnityEngine.EventSystems.IDropHandler
	{
		public EquippmentSlotGUI EquipmentSlot;

		protected override void Awake ()
		{
			base.Awake();
		}

		public void OnDrop(UnityEngine.EventSystems.PointerEventData eventData)
		{
			EquippmentSlotGUI droppedCard = DragHandeler.ItemBeingDragged;

			if(droppedCard != null)
			{
				if(EquipmentSlot.IsOnScrollView)
				{
					if(!droppedCard.IsOnScrollView)
					{
						CardTabGUIController tabCard = MenuController.Instance.MenuGUI.GetTabCardEquipment();
						UnityEngine.Vector3[] bottomCornerPnl =  new UnityEngine.Vector3[4];
						tabCard.BottomEquipmentCardPnl.GetWorldCorners(bottomCornerPnl);

						// A bottom card dropped onto the list is accepted only when this
						// scroll-view slot lies above the top edge of the bottom panel (world
						// corner 1). After SetSlot the dragged card's avatar is made transparent.
						if(EquipmentSlot.C_RectTransform.position.y > bottomCornerPnl[1].y)
						{
							MenuController.Instance.MenuGUI.GetTabCardEquipment().SetSlot(droppedCard.BottomSlotIndex,
								EquipmentSlot.ScrollViewSlotIndex,
								droppedCard.ScrollViewSlotIndex, EquipmentSlot.RaceID, EquipmentSlot.ClassID,EquipmentSlot.SkinID);

							droppedCard.AvatarImg.color = UnityEngine.Color.clear;
						}
					}
				}
				else // set on Bottom slot
				{
					if(droppedCard.IsOnScrollView)
					{
						// In the tutorial a drop only counts during step 3, and it goes through
						// TutEquipCard instead of SetSlot.
						if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
						{
							if(TutorialMenuController.Instance.IsInStep3())
							{
								DragCardInfoTxtController.Instance.Hide();
                                MenuController.Instance.MenuGUI.GetTabCardEquipment().TutEquipCard();
							}
						}
						else
						{
							MenuController.Instance.MenuGUI.GetTabCardEquipment().SetSlot(EquipmentSlot.BottomSlotIndex, 
								droppedCard.ScrollViewSlotIndex, 
								EquipmentSlot.ScrollViewSlotIndex, droppedCard.RaceID, droppedCard.ClassID, droppedCard.SkinID);
							droppedCard.AvatarImg.color = UnityEngine.Color.clear;
						}
					}
				}
			}
		}
	}
