/*
 * Holds a fixed row of avatar slots for the current sticker set and swaps their contents with a
 * slide and fade. Initialize must run before AssignData, because it builds the slot array from
 * MAX_SLOTS copies of the prefab. AssignData fills the slots in order and turns off the rest.
 * ReloadNewSticker is the animated path: it hides the row, waits out the animation, reassigns the
 * slots, waits a frame and shows the row again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sticker group.
/// </summary>
public class StickerAvatarGroup : PineGameObject
{
	//	VARIABLES
	public STICKER_SET CurrentStickerSetID { get; private set; }
	//	COMPONENT
	public CanvasGroup CanvasGroup_GC { get; private set; }
	//	PROPERTIES
	public Vector3 OriginPosition { get; private set; }
	//	INSPECTOR VARIABLES
	[Header("Avatar Slot Prefab")]
	public StickerAvatarGUISlot StickerAvatarGUISlotPrefab;
	public StickerAvatarGUISlot[] AvatarSlots;

	//	UNITY METHODS
	protected override void Awake()
	{
		base.Awake();
		this.CanvasGroup_GC = this.GetComponent<CanvasGroup>();
		// This is a world position. Show and Hide both reset to it or tween relative to it.
		this.OriginPosition = this.C_RectTransform.position;
	}

	//	PUBLIC METHODS
	public void Initialize()
	{
		//	Initialize variable
		AvatarSlots = new StickerAvatarGUISlot[MAX_SLOTS];

		int size = MAX_SLOTS;
		for (int i = 0; i < size; i++)
		{
			//	Create slot
			StickerAvatarGUISlot newSlot = Object.Instantiate(StickerAvatarGUISlotPrefab);
			newSlot.C_Transform.SetParent(this.C_Transform, false);

			newSlot.Initialize();
			AvatarSlots[i] = newSlot;
		}
	}

	public void AssignData(STICKER_SET stickerSetID)
	{
		this.CurrentStickerSetID = stickerSetID;
		//	Get all old sticker avatar
		Sticker[] stickerAvatars;
		StickerHelper.GetStickers(stickerSetID, out stickerAvatars);

		//	Assign data
		int size = AvatarSlots.Length;
		// Stickers beyond the slot count are not shown. With 8 stickers and 6 slots, only the
		// first 6 appear. With 3 stickers, slots 3 to 5 are turned off.
		int loadedCount = stickerAvatars.Length;
		for (int i = 0; i < size; i++)
		{
			//	Load avatar
			if (i < loadedCount)
			{
				if (!AvatarSlots[i].gameObject.activeSelf)
				{
					AvatarSlots[i].gameObject.SetActive(true);
				}
				AvatarSlots[i].AssignData(stickerAvatars[i], i);
			}
            else
            {
				AvatarSlots[i].gameObject.SetActive(false);
			}
		}
	}

	public void Show(bool isAnim)
	{
		if (isAnim)
		{
			float animTime = DISPLAY_ANIM_TIME;

			// Slides up from 20 units below the origin while alpha rises from 0.1 to 1. Hide runs
			// the reverse.
			float originY = OriginPosition.y - 20f;
			this.C_RectTransform.SetPositionY(originY);
			LeanTween.moveY(this.gameObject, OriginPosition.y, animTime)
				.setEase(LeanTweenType.linear);

			LeanTween.value(this.gameObject, 0.1f, 1f, animTime)
				.setEase(LeanTweenType.linear)
				.setOnUpdate((float value) =>
				{
					CanvasGroup_GC.alpha = value;
				});
		}
        else
        {
			// Cancelling first keeps a running tween from overwriting the position and alpha set
			// below.
			if (LeanTween.isTweening(this.gameObject))
			{
				LeanTween.cancel(this.gameObject);
			}
			this.C_RectTransform.position = OriginPosition;
			CanvasGroup_GC.alpha = 1f;
		}
	}

	public void Hide(bool isAnim)
	{
		if (isAnim)
		{
			float animTime = DISPLAY_ANIM_TIME;

			float originY = OriginPosition.y - 20f;
			this.C_RectTransform.SetPositionY(OriginPosition.y);
			LeanTween.moveY(this.gameObject, originY, animTime)
				.setEase(LeanTweenType.linear);

			LeanTween.value(this.gameObject, 1f, 0.1f, animTime)
				.setEase(LeanTweenType.linear)
				.setOnUpdate((float value) =>
				{
					CanvasGroup_GC.alpha = value;
				});
		}
		else
		{
			if (LeanTween.isTweening(this.gameObject))
			{
				LeanTween.cancel(this.gameObject);
			}
			this.C_RectTransform.position = OriginPosition;
			CanvasGroup_GC.alpha = 0f;
		}
	}

	//	CONST VARIABLES
	public readonly int MAX_SLOTS = 6;
	const float DISPLAY_ANIM_TIME = 0.15f;
	//	Cache coroutine
	Coroutine _ReloadCoroutine;

	public void ReloadNewSticker(STICKER_SET stickerSetID)
	{
		// CurrentStickerSetID is updated at once, before the coroutine assigns data, so a repeated
		// tap on the same set during the transition is ignored. A reload that is still running is
		// stopped, so only the latest set gets loaded.
		if (this.CurrentStickerSetID != stickerSetID)
		{
			this.CurrentStickerSetID = stickerSetID;
			if (_ReloadCoroutine != null)
			{
				StopCoroutine(_ReloadCoroutine);
			}
			_ReloadCoroutine = StartCoroutine(ReloadNewStickerCoroutine(stickerSetID));
		}
	}
	IEnumerator ReloadNewStickerCoroutine(STICKER_SET stickerSetID)
	{
		this.Hide(true);
		// Waits the full hide time, so the old avatars are faded out before the slots are
		// refilled.
		yield return new WaitForSeconds(DISPLAY_ANIM_TIME);

		this.AssignData(stickerSetID);
		yield return null;

		this.Show(true);
	}


}
