/*
 * Plays a chosen sticker as a Spine animation in a panel that pops in, holds for AnimDuration,
 * then shrinks away. Show first lays out the skeleton by sticker set. It then takes one of three
 * paths: it chains through HideSticker while a sticker is still on screen, switches the animation
 * directly when the same set is already loaded, or starts ShowProcessCoroutine to load the set's
 * skeleton data and material asynchronously. _ShowCoroutine stays non-null while a load is
 * pending. _AnimCoroutine is set from the end of the pop-in until the hide callback clears it.
 * StickerID records which set's data is loaded.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using UnityEngine.UI;
using Spine;

public class StickerDisplayController : PineGameObject
{
	//	CONST VARIABLE
	public const float AnimDuration = 1f;

	//PROPERTIES
	public Sticker StickerID { get; private set; }

	//	INSPECTOR VARIABLES
	[Header("Properties")]
	public RectTransform StickerPnl;
	public SkeletonGraphic StickerSkeletonAnimation;
	public Image BackgroundImg;

	//	VARIABLES
	bool _IsShowing = false;
	//	COROUTINE
	Coroutine _ShowCoroutine;
	Coroutine _AnimCoroutine;
	//	CACHE DATA
	Vector3 _OriginStickerPosition;
	Vector3 _OriginStickerScale;

	//	UNITY METHODS
	protected override void Awake()
	{
		base.Awake();

		// This is the baseline layout. Show restores it for ordinary sets, and the text and QUEEN
		// sets are offset from it.
		_OriginStickerPosition = this.StickerSkeletonAnimation.rectTransform.anchoredPosition;
		_OriginStickerScale = this.StickerSkeletonAnimation.rectTransform.localScale;
	}
	//	PUBLIC METHODS
	public void Initialize(Sticker defaultSticker)
	{
		_IsShowing = false;
		_ShowCoroutine = null;
		this.StickerID = defaultSticker;
		// Loads the default set's data without popping it in. The HideSticker call below sets the
		// panel scale to zero at once, so the display starts loaded but invisible.
		_ShowCoroutine = StartCoroutine(ShowProcessCoroutine(this.StickerID, false));

		HideSticker(null, false);
	}

	public void Show(Sticker newStickerID)
	{
		//	Case display animation
		//	Breaking...
		if (_ShowCoroutine != null)
		{
			// A stopped load leaves _ShowCoroutine non-null. The branch further down therefore
			// reloads the data instead of only switching the animation.
			StopCoroutine(_ShowCoroutine);
		}

		//	Text sticker set
		if (newStickerID.SetID == STICKER_SET.TEXT)
        {
            this.BackgroundImg.color = PineUtil.COLOR_ZERO_ALPHA;

			//	Build scale
			Vector3 updatedScale = _OriginStickerScale;

			updatedScale = _OriginStickerScale * 0.5f;
			// Text stickers are drawn at half the original scale. If the skeleton is mirrored in
			// world space, the local x scale is forced positive.
			if (StickerSkeletonAnimation.rectTransform.lossyScale.x < 0f)
            {
				updatedScale.x = Mathf.Abs(updatedScale.x);
			}
			this.StickerSkeletonAnimation.rectTransform.localScale = updatedScale;

			//	Build position
			this.StickerSkeletonAnimation.rectTransform.anchoredPosition = _OriginStickerPosition;
			Vector3 updatedPosition = _OriginStickerPosition;

			// Each known text animation gets its own anchored x, so LOL goes to 88 and WHOOPS to
			// 46. Any other animation keeps the original x.
			if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.GOOD_GAME))
            {
				updatedPosition.x = 32f;
			}
            else if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.GOODLUCK))
            {
				updatedPosition.x = _OriginStickerPosition.x;
			}
            else if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.LOL))
            {
				updatedPosition.x = 88f;
			}
            else if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.OKAY))
            {
				updatedPosition.x = 74f;
			}
            else if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.WELL_PLAYED))
            {
				updatedPosition.x = 32f;
			}
            else if (newStickerID.AnimNameID.Equals(STICKER_ANIM_NAME_ID.WHOOPS))
            {
				updatedPosition.x = 46f;
			}

			this.StickerSkeletonAnimation.rectTransform.anchoredPosition = updatedPosition;
		}
        else if (newStickerID.SetID == STICKER_SET.QUEEN)
        {
            this.BackgroundImg.color = Color.white;
			this.StickerSkeletonAnimation.rectTransform.localScale = _OriginStickerScale;


			Vector3 updatedPosition = _OriginStickerPosition;
			updatedPosition.y = -50f;
			this.StickerSkeletonAnimation.rectTransform.anchoredPosition = updatedPosition;
		}
		else
		{
			this.BackgroundImg.color = Color.white;
			this.StickerSkeletonAnimation.rectTransform.localScale = _OriginStickerScale;
			this.StickerSkeletonAnimation.rectTransform.anchoredPosition = _OriginStickerPosition;
		}
		
		//	This sticker is showing a animation
		if (_AnimCoroutine != null)
		{
			StopCoroutine(_AnimCoroutine);
			_AnimCoroutine = null;

			HideSticker(() =>
			{
				Show(newStickerID);
			});
		}
		else
        {
			//  Make visible
            if (_ShowCoroutine == null && this.StickerID.SetID == newStickerID.SetID)
            {
                this.StickerID = newStickerID;

				//	Assign animation
				//  Just switch animation
				this.SetAnimation(this.StickerID.AnimNameID);
                this.ShowSticker();
            }
            else
            {
                this.StickerID = newStickerID;
                _ShowCoroutine = StartCoroutine(this.ShowProcessCoroutine(this.StickerID));
            }
		}
	}

	IEnumerator ShowProcessCoroutine(Sticker stickerID, bool isShowAnim = true)
	{
		//	Spine data
		string skeAssetPath = string.Empty;
		string materialPath = string.Empty;
		StickerHelper.GetSpineDataAsset(stickerID.SetID, ref skeAssetPath, ref materialPath);

		ResourceRequest skeRp = Resources.LoadAsync(skeAssetPath);
		ResourceRequest materialRp = Resources.LoadAsync(materialPath);
		// Both loads run at once, and the loop polls every frame until both have finished.
		while (!skeRp.isDone || !materialRp.isDone)
        {
			yield return null;
        }

		this.StickerSkeletonAnimation.skeletonDataAsset = skeRp.asset as SkeletonDataAsset;
		this.StickerSkeletonAnimation.material = materialRp.asset as Material;

		//	Assign animation
		this.StickerSkeletonAnimation.startingAnimation = stickerID.AnimNameID;
		// Rebuilds the skeleton from the newly assigned data asset before the animation is set on
		// track 0.
		this.StickerSkeletonAnimation.Initialize(true);
		this.SetAnimation(this.StickerID.AnimNameID);
		//	Wait a frame
		yield return null;

		if (isShowAnim)
		{
			this.ShowSticker();
		}

		// Clearing this marks the loaded data as current, so the next Show of the same set can
		// skip loading.
		_ShowCoroutine = null;
	}

	void ShowSticker(bool isAnim = true)
	{
		if (isAnim)
		{
			float animTime = 0.25f;
			this.StickerPnl.localScale = PineUtil.VECTOR_3_ZERO;
			LeanTween.scale(this.StickerPnl.gameObject, PineUtil.VECTOR_3_ONE, animTime)
				.setEase(LeanTweenType.easeOutBounce)
				.setOnComplete(() =>
				{
					// The hold timer starts only once the pop-in has completed. DelayAnimation
					// clears _AnimCoroutine after the panel has shrunk.
					_AnimCoroutine = StartCoroutine(DelayAnimation());
				});
		}
		else
        {
			this.StickerPnl.localScale = PineUtil.VECTOR_3_ONE;
		}
	}

	void HideSticker(System.Action callback = null, bool isAnim = true)
	{
		// Stops any pop-in or shrink still running on the panel before a new scale change starts.
		if (LeanTween.isTweening(this.StickerPnl.gameObject))
		{
			LeanTween.cancel(this.StickerPnl.gameObject);
		}

		if (isAnim)
		{
			float animTime = 0.25f;
			this.StickerPnl.localScale = PineUtil.VECTOR_3_ONE;
			LeanTween.scale(this.StickerPnl.gameObject, PineUtil.VECTOR_3_ZERO, animTime)
				.setEase(LeanTweenType.easeInBack)
				.setOnComplete(() =>
				{
					if (callback != null)
					{
						callback();
					}
				});
		}
		else
        {
			this.StickerPnl.localScale = PineUtil.VECTOR_3_ZERO;
			if (callback != null)
			{
				callback();
			}
		}
	}

	void SetAnimation(string animationID)
	{
		this.StickerSkeletonAnimation.Skeleton.SetToSetupPose();
		// Returning to the setup pose first clears bone and slot values left by the previous
		// animation. The new animation loops on track 0.
		TrackEntry newSticker = this.StickerSkeletonAnimation.AnimationState.SetAnimation(0, animationID, true);
		newSticker.TimeScale = 1f;
	}

	IEnumerator DelayAnimation()
	{
		yield return new WaitForSeconds(AnimDuration);

		this.HideSticker(() =>
		{
			_AnimCoroutine = null;
		});
	}
}
