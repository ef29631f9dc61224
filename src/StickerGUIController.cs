/*
 * Coordinates the sticker picker: a paged scroll of sticker-set frames, the avatar row for the
 * chosen set, and the player and enemy displays. Initialize reads the player's unlocked sets and
 * uses the first sticker of the first unlocked set as the default. It then builds the set groups,
 * fills the avatar row and prepares both displays. When the used-sticker history reaches its saved
 * maximum, a USED_STICKERS set is placed first. If the history fills during play, the next
 * animated hide of the picker rebuilds all groups and the scroll-snap component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

/// <summary>
/// Sticker GUI controller.
/// </summary>
public class StickerGUIController : PineGameObject
{
	//	INSPECTOR VARIABLES
	[Header("Sticker set group")]
	public StickerSetGroupController StickerGroupPrefab;
	public CanvasGroup StickerGroupCanvasGroup;
	public RectTransform StickerGroupPnl;

	public RectTransform StickerSnapPnl;

	[Header("Sticker avatar group")]
	public StickerAvatarGroup StickerAvatarGroup_GC;

	[Header("Sticker Display")]
	public StickerDisplayController PlayerStickyDisplay;
	public StickerDisplayController EnemyStickyDisplay;

	[Header("Sticker Scroll Content Parent")]
	public RectTransform StickerScrollContentParent;
	[Header("Sticker Scroll Paging")]
	public HorizontalScrollSnap HorizontalScrollSnap_GC;
	public HorizonScrollSnapPagingController PagingController;

	//	PROPERTIES
	public List<StickerSetGroupController> StickerGroups { get; private set; }
	public bool IsStickerGroupActive { get; private set; }
	//	CACHE DATA
	Vector3 _OriginStickerGroupPosition;
	//	VARIABLES
	bool _IsPlayerStickerShow;
	bool _IsEnemyStickerShow;
	bool _IsShownStickerHistory;
	//	DEFAULT VARIABLES
	Sticker _DefaultSticker = new Sticker(STICKER_SET.GUNNER, STICKER_ANIM_NAME_ID.ANGRY);

	//	UNITY METHODS
	protected override void Awake()
	{
		base.Awake();
		//	Cache original position
		_OriginStickerGroupPosition = StickerGroupPnl.position;
		//	Make closed at start
		this.StickerSnapPnl.gameObject.SetActive(false);
	}

	//	PUBLIC METHODS
	public void Initialize()
	{
		Sticker[] unlockStickers;
		StickerHelper.GetStickers(PlayerData.Instance.PlayerDataFile.UnlockableStickerSets[0], out unlockStickers);
		_DefaultSticker = unlockStickers[0];

		StickerGroupInitialize();
		StickerAvatarGroupInitialize();
		StickerDisplayInitialize();
	}

	void StickerGroupInitialize()
	{
		this.StickerGroups = new List<StickerSetGroupController>();

		// hasHistory is 1 or 0, so it can be added to the array length and used as the start
		// index. With 3 unlocked sets and a full history, the array holds 4 sets with the history
		// at index 0.
		int hasHistory = PlayerData.Instance.PlayerDataFile.UsedStickers.Count == GAME_SETTING.MAX_SAVE_USED_STICKER ? 1 : 0;
		if (hasHistory > 0)
        {
			_IsShownStickerHistory = true;
		}
		int unlockStickerSetCount = PlayerData.Instance.PlayerDataFile.UnlockableStickerSets.Count;
		STICKER_SET[] stickerSets = new STICKER_SET[unlockStickerSetCount + hasHistory];
		int tracker = 0;
		if (hasHistory > 0)
        {
			stickerSets[0] = STICKER_SET.USED_STICKERS;
			tracker = 1;
        }
		for (int i = 0; i < unlockStickerSetCount; i++)
		{
			stickerSets[tracker] = PlayerData.Instance.PlayerDataFile.UnlockableStickerSets[i];
			tracker++;
		}

		//	Preload avatars
		int stickerCount = stickerSets.Length;
		for (int i = 0; i < stickerCount; i++)
		{
			// Every set's avatar is loaded before any group is built, because each frame slot
			// fetches its sprite when its data is assigned.
			StickerHelper.LoadStickerSetAvatar(stickerSets[i]);
		}

		//	Build group and add slot
		for (int i = 0; i < stickerCount; i++)
        {
			StickerSetGroupController group = null;

			// Sets are packed into groups in order, and a new group starts when the last one
			// reports full. With 8 sets and groups of six, the first group takes 6 and the second
			// takes 2.
			if (this.StickerGroups.Count == 0)
			{
				group = Instantiate(StickerGroupPrefab);
				group.C_Transform.SetParent(StickerScrollContentParent);
				this.StickerGroups.Add(group);

				group.Initialize();
			}
            else
            {
				bool isFullSlot = this.StickerGroups[this.StickerGroups.Count - 1].IsFullSlot();
				if (isFullSlot)
				{
					group = Instantiate(StickerGroupPrefab);
					group.C_Transform.SetParent(StickerScrollContentParent);
					this.StickerGroups.Add(group);

					group.Initialize();
				}
				else
				{
					group = this.StickerGroups[this.StickerGroups.Count - 1];
				}
			}

			group.AddSlot(stickerSets[i]);

		}

		//	Init paging component 
		HideStickerGroup(false);
		this.PagingController.Initialize(this.HorizontalScrollSnap_GC, this.StickerGroups.Count);
	}

	void StickerAvatarGroupInitialize()
	{
		//	Init
		this.StickerAvatarGroup_GC.Initialize();
		//	Load group default
		STICKER_SET defaultID = _DefaultSticker.SetID;
		// Follows the same rule as StickerGroupInitialize: a full history makes the history set
		// the one shown first.
		if (PlayerData.Instance.PlayerDataFile.UsedStickers.Count == GAME_SETTING.MAX_SAVE_USED_STICKER)
        {
			defaultID = STICKER_SET.USED_STICKERS;
		}
		this.StickerAvatarGroup_GC.AssignData(defaultID);
	}

	void StickerDisplayInitialize()
	{
		this.PlayerStickyDisplay.Initialize(_DefaultSticker);
		this.EnemyStickyDisplay.Initialize(_DefaultSticker);
	}
	//	Action
	public void SetStickerGroupActive(bool isActive)
	{
		this.IsStickerGroupActive = isActive;
		if (IsStickerGroupActive)
		{
			StickerGroupPnl.position = _OriginStickerGroupPosition;
        }
        else
        {
			Vector3 offpositon = _OriginStickerGroupPosition;
			// While inactive, the panel is moved to y 10000 instead of being deactivated.
			offpositon.y = 10000f;
			StickerGroupPnl.position = offpositon;
		}
	}

	public void DisplayStickerDisplay(bool isHome, Sticker stickerID)
	{
		if (isHome)
		{
			this.PlayerStickyDisplay.Show(stickerID);
			//	Hide our sticker
			this.HideStickerGroup();
		}
		else
        {
			this.EnemyStickyDisplay.Show(stickerID);
		}
	}

	public void ShowStickerAvatarGroup(STICKER_SET stickerSetId)
	{
		this.StickerAvatarGroup_GC.ReloadNewSticker(stickerSetId);
	}

	public void ShowStickerGroup(bool isAnim = true)
	{
		if (!this.StickerSnapPnl.gameObject.activeSelf)
		{
			this.StickerSnapPnl.gameObject.SetActive(true);
		}

		if (LeanTween.isTweening(this.StickerGroupPnl.gameObject))
		{
			LeanTween.cancel(this.StickerGroupPnl.gameObject);
		}
		// This resets the panel to its origin first, and the animated branch then overrides only
		// y.
		SetStickerGroupActive(true);

		if (isAnim)
		{
			float animTime = 0.3f;
			Vector3 originPos = _OriginStickerGroupPosition;
			// Slides up from one and a half panel heights below the origin, so a panel 200 tall
			// starts 300 below.
			originPos.y = originPos.y - this.StickerGroupPnl.sizeDelta.y * 1.5f;
			this.StickerGroupPnl.SetPositionY(originPos.y);
			LeanTween.moveY(this.StickerGroupPnl.gameObject, _OriginStickerGroupPosition.y, animTime)
				.setEase(LeanTweenType.easeOutBack);

			this.StickerGroupCanvasGroup.alpha = 0f;
			LeanTween.value(this.StickerGroupPnl.gameObject, 0f, 1f, animTime)
				.setEase(LeanTweenType.linear)
				.setOnUpdate((float value) =>
				{
					this.StickerGroupCanvasGroup.alpha = value;
				});
		}
		else
		{
			this.StickerGroupPnl.position = _OriginStickerGroupPosition;
			this.StickerGroupCanvasGroup.alpha = 1f;
		}
	}

	public void HideStickerGroup(bool isAnim = true)
	{
		if (LeanTween.isTweening(this.StickerGroupPnl.gameObject))
		{
			LeanTween.cancel(this.StickerGroupPnl.gameObject);
		}

		if (isAnim)
		{
			float animTime = 0.3f;
			Vector3 targetPos = _OriginStickerGroupPosition;
			targetPos.y = targetPos.y - this.StickerGroupPnl.sizeDelta.y * 1.5f;
			this.StickerGroupPnl.SetPositionY(_OriginStickerGroupPosition.y);
			LeanTween.moveY(this.StickerGroupPnl.gameObject, targetPos.y, animTime)
				.setEase(LeanTweenType.easeInBack);

			this.StickerGroupCanvasGroup.alpha = 1f;
			LeanTween.value(this.StickerGroupPnl.gameObject, 1f, 0f, animTime)
				.setEase(LeanTweenType.linear)
				.setOnUpdate((float value) =>
				{
					this.StickerGroupCanvasGroup.alpha = value;
				})
				.setOnComplete(() =>
				{
					// Once the hide has finished, the groups may be rebuilt to include the history
					// set, and then the panel is parked.
					RefreshStickerSetGroup();
					this.SetStickerGroupActive(false);
				});
		}
		else
		{
			Vector3 targetPos = _OriginStickerGroupPosition;
			targetPos.y = targetPos.y - this.StickerGroupPnl.sizeDelta.y * 1.5f;
			this.StickerGroupPnl.position = targetPos;
			this.StickerGroupCanvasGroup.alpha = 0f;

			this.SetStickerGroupActive(false);
		}
	}

	void RefreshStickerSetGroup()
    {
		//	Assign old history
		if (!_IsShownStickerHistory && PlayerData.Instance.PlayerDataFile.UsedStickers.Count == GAME_SETTING.MAX_SAVE_USED_STICKER)
        {
            StartCoroutine(RefreshStickerSetGroupCoroutine());
		}
	}

	IEnumerator RefreshStickerSetGroupCoroutine()
	{
        GameObject horizonSnapGO = HorizontalScrollSnap_GC.gameObject;
		// Unity destroys components at the end of the frame, and the yield below lets the old
		// scroll-snap go before the groups are removed.
		Destroy(HorizontalScrollSnap_GC);

		//  Destroy recent groups 
		yield return null;

		// Removes groups from the end and destroys their objects, then empties and shrinks the
		// list.
		while (StickerGroups.Count > 0)
        {
			int lastIndex = StickerGroups.Count - 1;
			GameObject activeGO = StickerGroups[lastIndex].gameObject;
			StickerGroups.RemoveAt(lastIndex);
			Destroy(activeGO);
		}
		StickerGroups.Clear();
		StickerGroups.Capacity = 0;
		PagingController.ClearPages();

		//	Start new
		StickerGroupInitialize();
		yield return null;

        HorizontalScrollSnap_GC = horizonSnapGO.AddComponent<HorizontalScrollSnap>();
		// A fresh scroll-snap is added to the same object and needs its page step set again. The
		// paging is then rebuilt for the new group count.
		HorizontalScrollSnap_GC.PageStep = 200;
		PagingController.ClearPages();
		this.PagingController.Initialize(this.HorizontalScrollSnap_GC, this.StickerGroups.Count);
    }
}
