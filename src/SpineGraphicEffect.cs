using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps a SkeletonGraphic as a one-shot effect: it stays hidden until played and destroys its
/// GameObject when the animation ends.
/// </summary>
public class SpineGraphicEffect
{
    // Auto-properties
    public SkeletonGraphic SkeletonGraphicEffect { get; private set; }

    // Constructor
    public SpineGraphicEffect(SkeletonGraphic sg)
    {
        this.SkeletonGraphicEffect = sg;
        this.SkeletonGraphicEffect.Skeleton.SetToSetupPose();
        this.SkeletonGraphicEffect.color = Color.white * 0f;

        // Complete fires when a track entry's animation finishes, so the effect is destroyed after
        // its first played animation finishes.
        this.SkeletonGraphicEffect.AnimationState.Complete += AnimationState_End;
    }

    private void AnimationState_End(TrackEntry trackEntry)
    {
        this.SkeletonGraphicEffect.color = Color.white * 0f;

        DestroySpineGraphicEffect();
    }

    // Public methods
    public void PlaySpineGraphicEffect(string name)
    {
        this.SkeletonGraphicEffect.color = Color.white;
        this.SkeletonGraphicEffect.Skeleton.SetToSetupPose();
        // Non-looping, so Complete will fire and clean up.
        this.SkeletonGraphicEffect.AnimationState.SetAnimation(0, name, false);
    }

    public void DestroySpineGraphicEffect()
    {
        if (SkeletonGraphicEffect != null)
        {
            UnityEngine.Object.Destroy(SkeletonGraphicEffect.gameObject);
        }
    }
}
