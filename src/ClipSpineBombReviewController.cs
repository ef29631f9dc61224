/*
 * Runs a bomb-style review loop in which each unit plays its review animation once, vanishes, and
 * is faded back in before the next round. AnimationState_End counts finished units and flags the
 * dummy's recovery. PlayReviewDontResetCoroutine waits for both, restores unit alpha, re-pairs
 * units with dummies and restarts the units with staggered delays.
 */
using System.Collections;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class ClipSpineBombReviewController : ClipSpineReviewController {

    public override void AnimationState_End(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry){
		if(trackEntry.Animation.Name.Equals(SOLDIER_ANIMATION_NAME.REVIEW) && trackEntry.IsComplete){
			_NumberUnitDoneAnim += 1;
			// The unit is hidden once its review run ends; the loop coroutine fades it back in.
			reviewSkeleton.SkeGraphic.color = PineUtil.COLOR_ZERO_ALPHA;
			reviewSkeleton.SkeGraphic.AnimationState.SetAnimation(0, SOLDIER_ANIMATION_NAME.STAND, true);
		}else if(trackEntry.Animation.Name.Equals(DUMMY_ANIMATION_NAME.INJURED) 
				&& trackEntry.IsComplete){
			reviewSkeleton.SkeGraphic.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.STAND, true);
			_IsDummyAnimationComplete = true;
		}
	}

	protected override IEnumerator PlayReviewDontResetCoroutine(){
		while(true){
			if(_NumberUnitDoneAnim >= UnitSpineList.Count && _IsDummyAnimationComplete){
				int length = UnitSpineList.Count;
				for (int i = 0; i < length; i++){
					ReviewSkeleton ske = UnitSpineList[i];
					LeanTween.value(ske.SkeGraphic.gameObject, 0f, 1f, 0.25f)
						.setEase(LeanTweenType.linear).setOnUpdate((float alphaValue, object param) => {
							Spine.Unity.SkeletonGraphic graphic = param as Spine.Unity.SkeletonGraphic;
							Color color = UnityEngine.Color.white;
							color.a = alphaValue;
							graphic.color = color;
						}, ske.SkeGraphic);
				}
				// Slightly longer than the 0.25 s fade, so each unit's fade has finished before
				// the counters reset.
				yield return new WaitForSeconds(0.26f);
				_NumberUnitDoneAnim = 0;
				_IsDummyAnimationComplete = false;
				for (int i = 0; i < length; i++){
					if(!IsAOEDamage){
						int dummyIndex = SeekingAttackDummy(i);
						if(dummyIndex > -1){
							ReviewSkeleton dummy = DummySpineList[dummyIndex];
							dummy.SetTargetID(i);
							UnitSpineList[i].SetTargetID(dummyIndex);
						}
					}
					// Delays run in sequence: unit i waits up to i × 0.15 s after the previous
					// unit starts, e.g. unit 3 waits between 0 and 0.45 s after unit 2.
					yield return new WaitForSeconds(i * Random.value * 0.15f);
					UnitSpineList[i].SkeGraphic.AnimationState.SetAnimation(0, SOLDIER_ANIMATION_NAME.REVIEW, false);
				}
				SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.STAND, false);
			}
			yield return null;
		}
	}
}
