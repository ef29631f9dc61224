/*
 * Plays a buff that shows a start animation, loops an idle animation for the stun time, then plays
 * an end animation before hiding.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ClipSpineBuffEffectHasEndAnimReviewController : ClipSpineBuffEffectReviewController {

	[Header("End Buff animation Duration")]
	public float BUFF_END_ANIM_DURATION;

	[Header("Start & End Animation")]
	public string StartAnimationName;
	public string EndAnimationName;
	public string IdleAnimationName;

	public override void Initialize(){
		base.Initialize();
		// Runs after base.Initialize, so StunTime replaces the Duration the base class stored.
		BuffDuration = DesignData.StunTime;
	}

	protected override IEnumerator PlayBuffEffectReview(SkeletonGraphic buffObject, float buffDuration){
		buffObject.color = UnityEngine.Color.white;
		TrackEntry entry = buffObject.AnimationState.SetAnimation(0, StartAnimationName, false);
		yield return new WaitForSeconds(entry.animation.duration);
		buffObject.AnimationState.SetAnimation(0, IdleAnimationName ,true);
		yield return new WaitForSeconds(buffDuration);
		buffObject.AnimationState.SetAnimation(0, EndAnimationName, false);
		// The end clip's length comes from BUFF_END_ANIM_DURATION rather than from the animation;
		// e.g. start 0.5 s + stun 2 s + 0.4 s gives 2.9 s before the dummy counts as done.
		yield return new WaitForSeconds(BUFF_END_ANIM_DURATION);
		buffObject.color = PineUtil.COLOR_ZERO_ALPHA;
		_IsDummyAnimationComplete = true;
	}
}
