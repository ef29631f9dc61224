/*
 * Runs a chain-attack review in which every unit repeats its attack animation ChainNumber extra
 * times before it counts as finished. The remaining repeats per unit live in _ChainNumberOfUnits,
 * indexed by the IndexID each unit receives in Initialize. AnimationState_End decrements a unit's
 * counter and replays its attack, AnimationState_Event injures dummies, and
 * PlayReviewDontResetCoroutine refills the counters when it restarts a round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class ClipSpineChainAttackReviewController : ClipSpineReviewController {

	private List<int> _ChainNumberOfUnits;

	public int ChainNumber { get; private set; }

	public override void Initialize(){
		base.Initialize();
		// NumberShoots counts the first attack too: NumberShoots 3 gives a ChainNumber of 2, so
		// each unit attacks three times.
		ChainNumber = DesignData.NumberShoots - 1;
		int length = UnitSpineList.Count;
		_ChainNumberOfUnits = new List<int>();
		for(int i = 0; i < length; i++){
			_ChainNumberOfUnits.Add(ChainNumber);
			UnitSpineList[i].SetIndexID(i);
		}
	}
	public override void AnimationState_Event (ReviewSkeleton reviewSkeleton, TrackEntry trackEntry, Spine.Event e){
		if(trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW) 
			&& e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE)){
			if(IsAOEDamage){
				SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.INJURED, false);
			}else if(reviewSkeleton.TargetID > -1){
				DummySpineList[reviewSkeleton.TargetID].SkeGraphic
				.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.INJURED, false);
				DummySpineList[reviewSkeleton.TargetID].SetTargetID(-1);
				// The event fires before the matching end decrements the counter, so the unit
				// keeps its target through the earlier shots and drops it on the last one. The
				// dummy's own target is cleared on every hit.
				if(_ChainNumberOfUnits[reviewSkeleton.IndexID] <= 0){
					reviewSkeleton.SetTargetID(-1);
				}
			}else if(!IsPlayDontResetAnim){
				SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.INJURED, false);
			}
		}
	}

	public override void AnimationState_End(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry){
		if(trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW) && trackEntry.IsComplete){
			// Trace with ChainNumber 2: counter 2→1 and replay, 1→0 and replay, then 0 counts the
			// unit as done and it stands.
			if(_ChainNumberOfUnits[reviewSkeleton.IndexID]> 0){
				_ChainNumberOfUnits[reviewSkeleton.IndexID] -= 1;
				SetPlayUnitAnimation(reviewSkeleton, _UNIT_ANIMATION_ATTACK_REVIEW, false);
			}else{
				_NumberUnitDoneAnim += 1;
				SetPlayUnitAnimation(reviewSkeleton, _UNIT_ANIMATION_STAND, true);
			}
		}else if(trackEntry.Animation.Name.Equals(DUMMY_ANIMATION_NAME.INJURED) 
				&& trackEntry.IsComplete){
			reviewSkeleton.SkeGraphic.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.STAND, true);
			_IsDummyAnimationComplete = true;
		}
	}

	protected override IEnumerator PlayReviewDontResetCoroutine(){
		while (true) {
			if (_NumberUnitDoneAnim >= UnitSpineList.Count && _IsDummyAnimationComplete) {
				yield return new WaitForSeconds (0.25f);
				_NumberUnitDoneAnim = 0;
				_IsDummyAnimationComplete = false;
				int length = UnitSpineList.Count;
                for (int i = 0; i < length; i++){
					if(!IsAOEDamage){
						int dummyIndex = SeekingAttackDummy(i);
						if(dummyIndex > -1){
							ReviewSkeleton dummy = DummySpineList[dummyIndex];
							dummy.SetTargetID(i);
							UnitSpineList[i].SetTargetID(dummyIndex);
						}
					}
					yield return new WaitForSeconds(i * UnityEngine.Random.value * 0.15f);
					// The counter is refilled just before the unit restarts, so the next round
					// repeats the full chain.
					_ChainNumberOfUnits[i] = ChainNumber;
					SetPlayUnitAnimation(UnitSpineList[i], _UNIT_ANIMATION_ATTACK_REVIEW, false);
				}
				SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.STAND, false);
			}
			yield return null;
		}
    }
}
