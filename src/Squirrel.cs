/*
 * Drives an ambient squirrel through idle, jump and run animations. Initialize or ChangeBehaviour
 * stores its spot, an optional second spot and the move time. Each UpdateSquirrel call made while
 * no action is running picks a random action. A moving squirrel may run to the other spot with a
 * linear DOTween move, while a still one only idles or jumps. An action ends when the run tween
 * completes or when the time summed by later calls passes MoveTime.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Squirrel : PineGameObject
{
    public float MoveTime { get; private set; }

    private SkeletonAnimation _SkeletonAnimation;

    private string SQUIRREL_IDLE = "01_idle";
    private string SQUIRREL_JUMP = "02_jump";
    private string SQUIRREL_RUN = "03_run";

    private bool _IsMove;
    private Vector3 _OriginPos;
    private Vector3 _DesMovePos;

    /// <summary>
    /// 0 sends the next run to _DesMovePos, and 1 sends it back to _OriginPos.
    /// </summary>
    private int _PosIndex;

    private bool _IsInAnimating;

    private float _Time;

    private bool _IsAddEndEvent;

    protected override void Awake()
    {
        base.Awake();
        _SkeletonAnimation = GetComponent<SkeletonAnimation>();
        PlayAnimation(SQUIRREL_IDLE, false);

        _IsAddEndEvent = false;
    }

    public void Initialize(Vector3 position, bool isMove, Vector3 desMovePos, float moveTime)
    {
        _IsMove = isMove;
        _OriginPos = position;
        _DesMovePos = desMovePos;
        MoveTime = moveTime;

        _PosIndex = 0;
        _IsInAnimating = false;

        C_Transform.position = position;

        if (!_IsAddEndEvent)
        {
            _IsAddEndEvent = true;
        }
    }

    public void ChangeBehaviour(Vector3 position, bool isMove, Vector3 desModePos, float moveTime)
    {
        Initialize(position, isMove, desModePos, moveTime);
    }

    public void UpdateSquirrel(float updateTime)
    {
        if (!_IsInAnimating)
        {
            _IsInAnimating = true;

            if (_IsMove)
            {
                int randomPick = UnityEngine.Random.value > 0.5f ? 0 : 1;
                if (randomPick == 0)
                {
                    // Integer Range excludes 100, so values run from 1 to 99 and > 50 holds for 49
                    // of the 99 values, just under half.
                    if (UnityEngine.Random.Range(1, 100) > 50)
                    {
                        PlayAnimation(SQUIRREL_IDLE, true);
                    }
                    else
                    {
                        PlayAnimation(SQUIRREL_JUMP, true);
                    }
                }
                else
                {
                    PlayAnimation(SQUIRREL_RUN, true);

                    // Kills any tween still moving the transform before a new one starts.
                    C_Transform.DOKill();

                    if (_PosIndex == 0)
                    {
                        float dir = (_DesMovePos.x - C_Transform.position.x) / Mathf.Abs(_DesMovePos.x - C_Transform.position.x);
                        // dir is +1 when the target lies to the right and -1 when it lies to the
                        // left; the x scale takes the opposite sign, so moving right gives -|x|.
                        C_Transform.SetLocalScaleX(Mathf.Abs(C_Transform.localScale.x) * -dir);
                        _PosIndex = 1;

                        C_Transform.DOMove(_DesMovePos, MoveTime).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() => { _IsInAnimating = false; });
                    }
                    else
                    {
                        float dir = (_OriginPos.x - C_Transform.position.x) / Mathf.Abs(_OriginPos.x - C_Transform.position.x);
                        C_Transform.SetLocalScaleX(Mathf.Abs(C_Transform.localScale.x) * -dir);
                        _PosIndex = 0;

                        C_Transform.DOMove(_OriginPos, MoveTime).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() => { _IsInAnimating = false; });
                    }
                }
            }
            else
            {
                if (UnityEngine.Random.Range(1, 100) > 50)
                {
                    PlayAnimation(SQUIRREL_JUMP, true);
                }
                else
                {
                    PlayAnimation(SQUIRREL_IDLE, true);
                }
            }
        }
        else
        {
            // _Time is kept across calls and across Initialize; passing MoveTime ends the current
            // action even while a run tween is still going.
            _Time += updateTime;

            if (_Time > MoveTime)
            {
                _Time = 0.0f;
                _IsInAnimating = false;
            }
        }

    }

    private void PlayAnimation(string name, bool isLoop)
    {
        _SkeletonAnimation.skeleton.SetToSetupPose();

        // The current track stops looping so that the old animation does not repeat until the
        // delayed switch.
        if (_SkeletonAnimation.state.GetCurrent(0) != null)
            _SkeletonAnimation.state.GetCurrent(0).loop = false;

        StartCoroutine(DelayAnimationMethod(name, isLoop));
    }

    private IEnumerator DelayAnimationMethod(string name, bool isLoop)
    {
        // The animation is set on track 0 after the frame ends, not in the calling frame.
        yield return new WaitForEndOfFrame();
        _SkeletonAnimation.state.SetAnimation(0, name, isLoop);
    }

}

/// <summary>
/// Serializable settings that mirror Initialize's arguments, with a move time of 3 seconds by
/// default.
/// </summary>
[System.Serializable]
public class SquirrelLabel
{
    public bool IsMove;
    public Vector3 OriginPosition;
    public Vector3 DesPosition;
    public float MoveTime = 3f;
}
