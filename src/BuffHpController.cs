/*
 * Drives a Spine effect on track 0. The one-shot healing animation destroys its own object when
 * Spine reports that its entry has ended, and the buffring animation loops with no end of its own.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class BuffHpController : PineGameObject
{
    public static readonly string HEALING_PREFAB_NAME = "HealingHpEff";
    public static readonly string BUFFRING_PREFAB_NAME = "BuffringHpEff";
    private const string ANIM_HEALING_NAME = "anim_healing";
    private const string ANIM_DURING_HEALING_NAME = "anim_buffring";
    public SkeletonAnimation SkeAnimation { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        SkeAnimation = GetComponent<SkeletonAnimation>();
        // The subscription made here lets State_End react to every animation entry that ends on
        // this skeleton.
        SkeAnimation.state.End += State_End;
    }

    private void State_End(TrackEntry trackEntry)
    {
        // Only the healing animation triggers the self-destroy. The end of the buffring entry
        // leaves the object alive.
        if (trackEntry.animation.name.Equals(ANIM_HEALING_NAME))
        {
            DestroyPineGameObject(0f);
        }
    }
    public void PlayHealingEffect()
    {
        // Replaces whatever animation is on track 0.
        SkeAnimation.state.SetAnimation(0, ANIM_HEALING_NAME, false);
    }

    public void playDuringBuffringEffect()
    {
        // Dùng loop state của Animation
        SkeAnimation.state.SetAnimation(0, ANIM_DURING_HEALING_NAME, true);
    }
}
