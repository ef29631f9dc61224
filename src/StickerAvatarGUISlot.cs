/*
 * Shows one sticker's avatar picture in a pickable slot and sends it when touched. Awake captures
 * the avatar's starting position and scale so that AssignData can restore them for ordinary sets
 * after a text-set layout has moved and enlarged the same slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class StickerAvatarGUISlot : PineGameObject
{
	//	PROPERTIES
	public Sticker StickerID { get; private set; }

	//	INSPECTOR VARIABLES
	[Header("Sticker Avatar")]
	public Image AvatarImg;
	public Image BackgroundImg;

	public Vector3 OriginImgPos { get; private set; }
	public Vector3 OriginImgScale { get; private set; }

	//	UNITY METHODS
	protected override void Awake()
	{
		base.Awake();
		// Captured once, before any data is assigned. AssignData relies on these to undo the
		// text-set offset and the 1.65x scale when the slot is reused.
		OriginImgPos = this.AvatarImg.rectTransform.localPosition;
		OriginImgScale = this.AvatarImg.rectTransform.localScale;
	}

	//	PUBLIC METHODS
	public void Initialize()
	{

	}

	public void AssignData(Sticker stickerID, int index)
	{
		//	Keep ref data
		this.StickerID = stickerID;

		this.AvatarImg.sprite = StickerHelper.GetAvatarStickerSprite(stickerID.SetID, stickerID.AnimNameID);
		this.AvatarImg.SetNativeSize();

		//	Special case with TEXT sticker set
		if (this.StickerID.SetID == STICKER_SET.TEXT)
		{
			// Text stickers use an anchored y of -55 for indices 0 to 2 and -25 from index 3 on,
			// so index 4 gives -25. The x value is kept.
			Vector3 anchoredPos = this.AvatarImg.rectTransform.anchoredPosition;
			anchoredPos.y = -55f;

			if (index > 2)
			{
				anchoredPos.y = -25f;
			}

			this.AvatarImg.rectTransform.anchoredPosition = anchoredPos;
			this.AvatarImg.rectTransform.localScale = OriginImgScale * 1.65f;
			this.BackgroundImg.color = PineUtil.COLOR_ZERO_ALPHA;
        }
        else
        {
			this.AvatarImg.rectTransform.localPosition = OriginImgPos;
			this.AvatarImg.rectTransform.localScale = OriginImgScale;
			this.BackgroundImg.color = Color.white;
		}

	}

	public void OnTouchEvent()
	{
		//	Logs histories
		StickerHelper.AddStickerToHistories(this.StickerID);
		// The sticker is logged to the history first, then the GUI controller is asked to show it
		// as the player's sticker.
		GUIController.Instance.ShowPlayerSticker(this.StickerID);
	}
}
