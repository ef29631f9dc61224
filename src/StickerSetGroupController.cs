using UnityEngine;
using System.Collections.Generic;

public class StickerSetGroupController : PineGameObject
{
	//	INSPECTOR VARIABLES
	[Header("This Group")]
	public RectTransform GroupPnl;

	[Header("Sticker slot Prefabs")]
	public StickerSetFrameGUISlot StickerSlotPrefab;

	//	CONST VARIABLES
	const int MAX_SLOTS = 6;

	//	VARIABLES
	List<StickerSetFrameGUISlot> _StickerSlots;

	//	PUBLIC METHODS
	public void Initialize()
	{
		_StickerSlots = new List<StickerSetFrameGUISlot>();
	}

	/// <summary>
	/// Add new slot
	/// </summary>
	/// <param name="stickerSetID">Sticker set ID.</param>
	/// <returns><c>true</c>, if Slot added.<c>false</c> is not.</returns>
	public bool AddSlot(STICKER_SET stickerSetID)
	{
		bool added = false;
		if (!this.IsFullSlot())
		{
			StickerSetFrameGUISlot newSlot = Instantiate(StickerSlotPrefab);
			newSlot.AssignData(stickerSetID);
			newSlot.C_Transform.SetParent(GroupPnl);
			_StickerSlots.Add(newSlot);
			added = true;
		}
		return added;
	}

	public bool IsFullSlot()
	{
		return _StickerSlots.Count >= MAX_SLOTS;
	}
}
