using UnityEngine;

/// <summary>
/// Sticker GUI slot.
/// </summary>
public class StickerSetFrameGUISlot : PineGameObject
{
	//	PROPERTIES
	public STICKER_SET StickerSetID { get; private set; }

	//	INSPECTOR VARIABLES
	[Header("Sticker image")]
	public UnityEngine.UI.Image StickerImg;

	//	PUBLIC METHODS
	/// <summary>
	/// Assigns the data.
	/// </summary>
	/// <param name="stickerSetID">Sticker set ID.</param>
	public void AssignData(STICKER_SET stickerSetID)
	{
		this.StickerSetID = stickerSetID;

		this.StickerImg.sprite = StickerHelper.GetDefaultAvatarStickerSprite(StickerSetID);
		this.StickerImg.SetNativeSize();

		if (this.StickerSetID == STICKER_SET.TEXT)
        {
			//	Text sticker set is special
			RectTransform text = this.StickerImg.rectTransform;
			//	Note this scale synchronize with game obj rectTransform localscale
			text.localScale = text.localScale * 2f;
        }
        else if (stickerSetID == STICKER_SET.USED_STICKERS)
        {
            // The recent-stickers frame is reset to unit scale.
            this.StickerImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
        }
    }

	//	ACTIONS
	public void OnTouchEvent()
	{
		GUIController.Instance.StickerGUI_GC.ShowStickerAvatarGroup(StickerSetID);
	}
}
