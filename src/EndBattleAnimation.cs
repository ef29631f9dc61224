using UnityEngine;
using System;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

public class EndBattleAnimation : PineGameObject 
{
	public SkeletonGraphic SkeletonGraphicSpine;
	protected GUIEndBattle GUIEndBattle_Controller;

	public Vector3 De_LocalPosition;

	protected const string APPEARANCE_ANIMATION_NAME = "01_xuat hien";
	protected const string STAY_ANIMATION_NAME = "02_dien ra";

	public virtual void Initialize(GUIEndBattle guiEndBattle)
	{
		GUIEndBattle_Controller = guiEndBattle;

		// The Complete handler is added on every call, so calling Initialize twice makes each animation
		// completion fire the handler twice.
		SkeletonGraphicSpine.AnimationState.Complete += AnimationState_End;
		// The skeleton starts fully transparent and appears only when PlayAnimation sets alpha to
		// 1.
		SkeletonGraphicSpine.color = new Color (1f, 1f, 1f, 0f);

		GetComponent<RectTransform>().anchoredPosition = De_LocalPosition;
	}

	public virtual void PlayAnimation()
	{
		SkeletonGraphicSpine.color = new Color (1f, 1f, 1f, 1f);
		SkeletonGraphicSpine.AnimationState.SetAnimation(0, APPEARANCE_ANIMATION_NAME, false);
	}

	protected virtual void AnimationState_End (Spine.TrackEntry trackEntry)
	{
		// Only the end of the appearance clip moves on; the looping stay clip never triggers this
		// path.
		if(trackEntry.animation.name.Equals(APPEARANCE_ANIMATION_NAME))
		{
			OnAnimationAppreanceEnd();
		}
	}

	protected virtual void OnAnimationAppreanceEnd()
	{
		// The looping clip is set after a 0.02 s delay, not inside the Complete callback that is
		// changing the track.
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
			SkeletonGraphicSpine.AnimationState.SetAnimation(0, STAY_ANIMATION_NAME, true);
		}, 0.02f);
			
		// The owner is notified right away, without waiting for the looping clip to start.
		GUIEndBattle_Controller.OnEndAnimationAppearance();
	}

	protected IEnumerator DelayMethod(Action callback, float delay)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}
}
