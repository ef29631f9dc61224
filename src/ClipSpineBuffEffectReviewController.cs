/*
 * Runs a review in which a unit's deal-damage event injures dummies and shows a buff on them; the
 * buff is found as a child named BUFF_NAME under each dummy's skeleton. PlayBuffEffectReview shows
 * that child for BuffDuration and hides it again, and only then marks the dummy as done, so the
 * dummy's recovery is tied to the buff rather than to its injured animation.
 * BuffAnimationCoroutine holds the latest buff run, so a new hit or a skin change can stop it.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ClipSpineBuffEffectReviewController : ClipSpineReviewController {

	[Header("Name of buff effect")]
	public string BUFF_NAME = "Buff";

	public float BuffDuration { get; protected set; }
	public Coroutine BuffAnimationCoroutine { get; protected set; }

	public override void Initialize(){
		base.Initialize();
		BuffDuration = DesignData.Duration;
	}

	protected override void ResetReview(){
		base.ResetReview();
		int length = DummySpineList.Count;
		for(int i = 0; i < length; i++){
			// Find and GetComponent expect a BUFF_NAME child with a SkeletonGraphic on every
			// dummy.
			SkeletonGraphic buffObject = DummySpineList[i].SkeGraphic.transform.Find(BUFF_NAME).GetComponent<SkeletonGraphic>();
			buffObject.color = PineUtil.COLOR_ZERO_ALPHA;
		}
	}

	public override void AnimationState_Event(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry, Spine.Event e){
		if(trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW) 
			&& e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE)){
			// Targeted hit: only the paired dummy is injured and buffed, and both sides' target
			// IDs are cleared afterwards.
			if(reviewSkeleton.TargetID > -1){
				DummySpineList[reviewSkeleton.TargetID].SkeGraphic
				.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.INJURED, false);
				if(BuffAnimationCoroutine != null){
					StopCoroutine(BuffAnimationCoroutine);
					BuffAnimationCoroutine = null;
				}
				BuffAnimationCoroutine = 
				StartCoroutine(PlayBuffEffectReview(
					DummySpineList[reviewSkeleton.TargetID].SkeGraphic.transform.Find(BUFF_NAME).GetComponent<SkeletonGraphic>(),
					BuffDuration));
				DummySpineList[reviewSkeleton.TargetID].SetTargetID(-1);
				reviewSkeleton.SetTargetID(-1);
			}else if(!IsPlayDontResetAnim){
				SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.INJURED, false);
				int length = DummySpineList.Count;
				for(int i = 0; i < length; i++){
					DummySpineList[i].SkeGraphic
						.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.INJURED, false);
					// Only the first pass in this loop stops the previous event's coroutine, so
					// every dummy's buff runs until it ends.
					if(i == 0 && BuffAnimationCoroutine != null){
						StopCoroutine(BuffAnimationCoroutine);
						BuffAnimationCoroutine = null;
					}
					BuffAnimationCoroutine =
					StartCoroutine(PlayBuffEffectReview(
						DummySpineList[i].SkeGraphic.transform.Find(BUFF_NAME).GetComponent<SkeletonGraphic>(),
						BuffDuration));
				}
			}
		}
	}

	/// <summary>
	/// Here the dummy's injured end only returns it to stand; _IsDummyAnimationComplete is set by
	/// PlayBuffEffectReview when the buff ends.
	/// </summary>
	public override void AnimationState_End(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry){
		if(trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW) && trackEntry.IsComplete){
			_NumberUnitDoneAnim += 1;
			SetPlayUnitAnimation(reviewSkeleton, _UNIT_ANIMATION_STAND, true);
		}else if(trackEntry.Animation.Name.Equals(DUMMY_ANIMATION_NAME.INJURED) 
				&& trackEntry.IsComplete){
			reviewSkeleton.SkeGraphic.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.STAND, true);
		}
	}

	public override void ChangeSkin(SOLDIER_SKIN_TYPE skinType, bool isAnim){
		// The running buff is stopped only when the skin actually changes; reapplying the same
		// skin leaves it playing.
		if(SoldierSkinType != skinType){
			if(BuffAnimationCoroutine != null){
				StopCoroutine(BuffAnimationCoroutine);
                BuffAnimationCoroutine = null;
			}
		}
		base.ChangeSkin(skinType, isAnim);
	}

	protected virtual IEnumerator PlayBuffEffectReview(SkeletonGraphic buffObject, float buffDuration){
		buffObject.color = UnityEngine.Color.white;
		buffObject.AnimationState.SetAnimation(0, "animation", true);
		// For a BuffDuration of 3 s, the dummy cannot count as complete until these 3 s have
		// passed.
		yield return new WaitForSeconds(buffDuration);
		buffObject.color = PineUtil.COLOR_ZERO_ALPHA;
		_IsDummyAnimationComplete = true;
	}
}
