/*
 * Flies a sprite to a target. Initialize places it and stores both ends, and Fire turns it toward
 * the target, eases it there and shrinks it to half size. Arrival sets the done flag that
 * CanDestroy reports, and IDestroy then pools or destroys the object according to the global
 * setting.
 */
using UnityEngine;

public class ClientArrow : PineGameObject, IFreeGameObject
{
    private bool _IsDone;
    private float _Time;
    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    public void Initialize(Vector3 position, Vector3 desPosition, float time)
    {
        _IsDone = false;
        _Time = time;
        _OriPosition = position;
        // Both ends sit at depth -3, whatever z the caller passes.
        _OriPosition.z = -3f;
        _DesPosition = desPosition;
        _DesPosition.z = -3f;
        C_Transform.position = _OriPosition;
    }

    public void Fire()
    {
        C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, _DesPosition);

        LeanTween.move(gameObject, _DesPosition, _Time).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            _IsDone = true;
        });

        LeanTween.scale(gameObject, Vector3.one * 0.5f, _Time);
    }

    public bool CanDestroy()
    {
        return _IsDone;
    }

    public void IDestroy(float delayTime)
    {
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            PoolingSystemHelper.Instance.ReturnToPool(gameObject);
        }
        else
        {
            DestroyPineGameObject();
        }
    }

    public void IUpdate(float updateTime)
    {
    }
}
