/*
 * Drives a Spine rope that is attached to a soldier and shows it being tied, held and released.
 * Initialize parents the rope to the soldier and lets SetAnimationType pick one of four
 * tie/die/idle clip sets by soldier class. For classes that set the flag, Initialize also looks up
 * the soldier's "main_body" bone so UpdateMagicRope can keep the rope on it. ShowTieAnim or
 * ShowCheckTieAnim makes the rope opaque and plays the tie clip, and the Complete handler
 * registered in Awake replaces a finished tie with the looping idle. DieTieAnim plays the die clip
 * and schedules a one-second hide, which a later show call cancels.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class DruidMagicRope : PineGameObject
{
    /// <summary>
    /// Lines here and below hold four sets of tie/die/idle clip names: ground or air, each in a
    /// full and a mini form. SetAnimationType copies one set into _TieAnim, _DieAnim and _IdleAnim.
    /// </summary>
    [SpineAnimation] public string _TIE_ANIM_NAME_MINI;
    [SpineAnimation] public string _DIE_ANIM_NAME_MINI;
    [SpineAnimation] public string _IDLE_ANIM_NAME_MINI;
    [SpineAnimation] public string _TIE_ANIM_NAME;
    [SpineAnimation] public string _DIE_ANIM_NAME;
    [SpineAnimation] public string _IDLE_ANIM_NAME;

    [SpineAnimation] public string _TIE_AIR_ANIM_NAME_MINI;
    [SpineAnimation] public string _DIE_AIR_ANIM_NAME_MINI;
    [SpineAnimation] public string _IDLE_AIR_ANIM_NAME_MINI;
    [SpineAnimation] public string _TIE_AIR_ANIM_NAME;
    [SpineAnimation] public string _DIE_AIR_ANIM_NAME;
    [SpineAnimation] public string _IDLE_AIR_ANIM_NAME;

    private SkeletonAnimation _SkeletonAnimation;
    private readonly string _MAIN_BODY_BONE_NAME = "main_body";
    /// <summary>
    /// Bone of the target soldier's skeleton that the rope follows. It stays null for classes that
    /// leave isHaveMainBone false, or when no bone has the main body name, and then UpdateMagicRope
    /// does nothing.
    /// </summary>
    private Bone _MainBone;
    /// <summary>
    /// Added to the bone's Y. Only some air classes assign it, so WINGS_RIDER keeps whatever an
    /// earlier SetAnimationType call left, starting at 0.
    /// </summary>
    private float _MainBoneOffsetY;
    private string _TieAnim;
    private string _DieAnim;
    private string _IdleAnim;

    /// <summary>
    /// Handle of the pending hide, kept so a show call can stop it.
    /// </summary>
    private Coroutine _HiddenCoroutine;

    protected override void Awake()
    {
        base.Awake();
        _SkeletonAnimation = GetComponent<SkeletonAnimation>();
        // Starts transparent on an empty track, so nothing is drawn until a show method sets alpha
        // to 1.
        _SkeletonAnimation.skeleton.a = 0f;
        _SkeletonAnimation.state.SetEmptyAnimation(0, 0f);
        _SkeletonAnimation.state.Complete += OnSpineAnimationEnd;
    }

    private void OnSpineAnimationEnd(Spine.TrackEntry trackEntry)
    {
        // Complete fires for every track-0 clip, including each loop of the idle, so only the
        // current tie clip is handled here.
        if (trackEntry.Animation.Name.Equals(_TieAnim))
        {
            // Only a tie animation that has played to its end starts the idle loop.
            if (trackEntry.IsComplete)
            {
                _SkeletonAnimation.state.SetAnimation(0, _IdleAnim, true);
            }
        }
    }

    private void DelayHidden()
    {
        // Storing the handle lets ShowTieAnim or ShowCheckTieAnim cancel the hide if the rope is
        // tied again within the second.
        _HiddenCoroutine = StartCoroutine(Hidden());
    }

    private IEnumerator Hidden()
    {
        yield return new WaitForSeconds(1f);
        // Only alpha is cleared; the die clip stays current on track 0, and ShowCheckTieAnim
        // relies on that to restart the tie.
        _SkeletonAnimation.skeleton.a = 0f;
    }

    public void Initialize(Vector3 position, SOLDIER_CLASS enemyJob, ClientSoldier soldier)
    {
        // worldPositionStays false makes position an offset from the soldier rather than a world
        // point.
        C_Transform.SetParent(soldier.C_Transform, false);
        C_Transform.localPosition = position;

        // Set the position of rope on Z axis (not push, this value need to put after set parent)
        C_Transform.SetLocalPositionZ(-0.001f);

        var isHaveMainBone = false;
        // Cleared before SetAnimationType so a rope reused for another soldier does not keep
        // following the previous soldier's bone.
        _MainBone = null;
        SetAnimationType(enemyJob, ref isHaveMainBone);
        if (isHaveMainBone)
        {
            // Linear search by bone data name; the first match wins.
            for (int i = 0; i < soldier.GetSpineSkeleton().skeleton.Bones.Items.Length; i++)
            {
                if (soldier.GetSpineSkeleton().skeleton.Bones.Items[i].Data.Name.Equals(_MAIN_BODY_BONE_NAME))
                {
                    _MainBone = soldier.GetSpineSkeleton().skeleton.Bones.Items[i];
                    break;
                }
            }
        }
    }

    public void ShowTieAnim()
    {
        // Without this, a hide scheduled by an earlier DieTieAnim would make the freshly tied rope
        // invisible.
        if (_HiddenCoroutine != null)
        {
            StopCoroutine(_HiddenCoroutine);
        }
        _SkeletonAnimation.skeleton.a = 1f;
        // Non-looping, and restarted even if a tie or idle is already playing; when it completes,
        // OnSpineAnimationEnd switches to the idle loop.
        _SkeletonAnimation.state.SetAnimation(0, _TieAnim, false);
    }

    public void ShowCheckTieAnim()
    {
        if (_HiddenCoroutine != null)
        {
            StopCoroutine(_HiddenCoroutine);
        }
        _SkeletonAnimation.skeleton.a = 1f;
        // Restarts the tie only when the track is empty (first use after Awake) or showing the die
        // clip. During a tie or idle nothing is restarted, so repeated calls leave the running
        // clip alone.
        if ((_SkeletonAnimation.state.GetCurrent(0) == null)
            || (_SkeletonAnimation.state.GetCurrent(0) != null && _SkeletonAnimation.state.GetCurrent(0).Animation.Name.Equals(_DieAnim)))
        {
            _SkeletonAnimation.state.SetAnimation(0, _TieAnim, false);
        }
    }

    public void DieTieAnim()
    {
        // Alpha stays at 1 while the die clip plays, and DelayHidden clears it one second later.
        _SkeletonAnimation.state.SetAnimation(0, _DieAnim, false);

        DelayHidden();
    }

    public SkeletonAnimation GetSkeletonAnimation()
    {
        return _SkeletonAnimation;
    }

    public void UpdateMagicRope(float update)
    {
        // The bone's WorldX/WorldY are in the soldier skeleton's own space and are written
        // straight into the rope's local position. For BALLOON, a bone at Y 1.0 places the rope at
        // 0.87.
        if (_MainBone != null)
        {
            C_Transform.SetLocalPositionX(_MainBone.WorldX);
            C_Transform.SetLocalPositionY(_MainBone.WorldY + _MainBoneOffsetY);
        }
    }

    public void SetAnimationType(SOLDIER_CLASS enemyJob, ref bool isHaveMainBone)
    {
        // Larger ground classes get the full ground set, the listed flying classes get an air set,
        // and every other class falls to the mini ground set.
        if (enemyJob == SOLDIER_CLASS.GIANT || enemyJob == SOLDIER_CLASS.TREANT 
            || enemyJob == SOLDIER_CLASS.BEAST || enemyJob == SOLDIER_CLASS.NECROMANCER)
        {
            _TieAnim = _TIE_ANIM_NAME;
            _DieAnim = _DIE_ANIM_NAME;
            _IdleAnim = _IDLE_ANIM_NAME;
        }
        else if (enemyJob == SOLDIER_CLASS.ANGEL || enemyJob == SOLDIER_CLASS.DRAGON || enemyJob == SOLDIER_CLASS.BALLOON || enemyJob == SOLDIER_CLASS.BOMB_BAT
                 || enemyJob == SOLDIER_CLASS.BOMB_SHIP || enemyJob == SOLDIER_CLASS.BOMB_SHIP_MINION || enemyJob == SOLDIER_CLASS.WINGS_RIDER)
        {
            // Of the flying classes, only DRAGON and BOMB_SHIP get the full air set.
            if (enemyJob == SOLDIER_CLASS.ANGEL || enemyJob == SOLDIER_CLASS.BALLOON || enemyJob == SOLDIER_CLASS.BOMB_BAT
                || enemyJob == SOLDIER_CLASS.BOMB_SHIP_MINION || enemyJob == SOLDIER_CLASS.WINGS_RIDER)
            {
                _TieAnim = _TIE_AIR_ANIM_NAME_MINI;
                _DieAnim = _DIE_AIR_ANIM_NAME_MINI;
                _IdleAnim = _IDLE_AIR_ANIM_NAME_MINI;
            }
            else
            {
                _TieAnim = _TIE_AIR_ANIM_NAME;
                _DieAnim = _DIE_AIR_ANIM_NAME;
                _IdleAnim = _IDLE_AIR_ANIM_NAME;
            }
            // Only flying classes set the flag and nothing here sets it false, so the caller must
            // pass false in.
            isHaveMainBone = true;
            // There is no branch for WINGS_RIDER, which therefore keeps the previous offset.
            if (enemyJob == SOLDIER_CLASS.ANGEL)
            {
                _MainBoneOffsetY = -0.2f;
            }
            else if (enemyJob == SOLDIER_CLASS.BALLOON)
            {
                _MainBoneOffsetY = -0.13f;
            }
            else if (enemyJob == SOLDIER_CLASS.DRAGON)
            {
                _MainBoneOffsetY = -0.35f;
            }
            else if (enemyJob == SOLDIER_CLASS.BOMB_SHIP)
            {
                _MainBoneOffsetY = -0.35f;
            }
            else if (enemyJob == SOLDIER_CLASS.BOMB_BAT || enemyJob == SOLDIER_CLASS.BOMB_SHIP_MINION)
            {
                _MainBoneOffsetY = -0.2f;
            }
        }
        else
        {
            _TieAnim = _TIE_ANIM_NAME_MINI;
            _DieAnim = _DIE_ANIM_NAME_MINI;
            _IdleAnim = _IDLE_ANIM_NAME_MINI;
        }
    }
}
