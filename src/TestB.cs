/*
 * Logs at start whether each of four hard-coded vector pairs points the same way, using
 * PineUtil.VectorsSameDirection, and drives the Swordman Spine skeleton. UpdateX maps arrow-key
 * releases to playing, resetting or posing animations on track 0. State_End switches a completed
 * attack back to the looping stand animation.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public class TestB : MonoBehaviour
{
    public Transform C_Transform;
    public ParticleSystem ps;

    float _Time;
    Vector3 _OriPosition;
    Vector3 _DesPosition;
    bool _IsLongDistance;

    bool _CanUpdate;
    float _UpdateTime;
    float _UnitHeight;

    private bool _IsDone;

    [SpineAnimation] public string SwordmanAttack01;
    public SkeletonAnimation Swordman;

    // Start is called before the first frame update
    void Start()
    {
        Vector3[,] A = new Vector3[,] {
                    {
                        new Vector3(0,0.5F,0),
                        new Vector3(0,0.3F,0)
                    },
                    {
                        new Vector3(0,0.25f,0),
                        new Vector3(1,2,0)
                    },
                    {
                        new Vector3(0.3f,0.3f,0),
                        new Vector3(0.9f,0.9f,0)
                    },
                    {
                        new Vector3(0f,0.5f,0),
                        new Vector3(0,-0.3F,0)
                    }
                };
        // A.Length on a rectangular array counts every element, so this logs 8 (4 rows by 2
        // columns), not the row count.
        Debug.Log("<>==###: " + A.Length);
        // The bound is fixed at 4, the row count of A, rather than read from A.GetLength(0).
        for(int i=0; i<4; i++) {
            var same = PineUtil.VectorsSameDirection(A[i, 0], A[i, 1]);
            Debug.Log("<>==== Is Same Direction: " + same);
        }
    }

    void State_End(TrackEntry trackEntry)
    {
        Debug.Log("<> END ANIM: " + trackEntry.animation.name + " " + trackEntry.loop + " " + trackEntry.IsComplete + " ## " + Time.realtimeSinceStartup);
        // Only a finished anim_attack_1 returns to looping anim_stand; any other animation ending
        // leaves track 0 as it is.
        if (trackEntry.animation.name.Equals("anim_attack_1") && trackEntry.IsComplete) {
            PlayAnimation("anim_stand", true);
        }
    }

    void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        
    }

    private void UpdateX()
    {
        // Keys act on release, and the else-if chain handles at most one key per call, checked in
        // the order up, down, left, right.
        if (Input.GetKeyUp(KeyCode.UpArrow)) {
            ResetAnim();
            PlayAnimation("anim_attack_1", false);
        } else if(Input.GetKeyUp(KeyCode.DownArrow)) {
            Swordman.Skeleton.SetBonesToSetupPose();
            Swordman.Skeleton.SetSlotsToSetupPose();
            // This resets the pose without touching the animation state, so an animation still on
            // a track poses the skeleton again on its next apply.
            Swordman.Skeleton.SetToSetupPose();
        } else if(Input.GetKeyUp(KeyCode.LeftArrow)) {
            ResetAnim();
        } else if(Input.GetKeyUp(KeyCode.RightArrow)) {
            ResetAnim();
            PlayAnimation("anim_stand", true);
        }
    }

    /// <summary>
    /// Waits 0.017 seconds, then switches through the SkeletonAnimation AnimationName and loop
    /// properties instead of through state.SetAnimation.
    /// </summary>
    IEnumerator PlayAnim(string aim, bool isLoop)
    {
        yield return new WaitForSeconds(0.017f);
        Swordman.AnimationName = aim;
        Swordman.loop = isLoop;
    }

    private void ResetAnim()
    {
        // GetCurrent(0) returns null when nothing is playing on track 0.
        var track = Swordman.state.GetCurrent(0);
        Debug.Log("<>###: " + Swordman.state.Tracks.Count);
        if (track != null) {
            
        }
    }

    private void PlayAnimation(string anim, bool isLoop)
    {
        Debug.Log("<># PLAY ANIM: " + anim + " ## " + Time.realtimeSinceStartup);
        // SetAnimation replaces the entry on track 0 at once instead of queueing after it.
        Swordman.state.SetAnimation(0, anim, isLoop);
    }

}
