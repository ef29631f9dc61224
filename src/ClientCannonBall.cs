/*
 * Flies a spinning cannonball to a target in one of three ways chosen by Initialize's flags. Short
 * shots use a straight tween. Long direct shots use a straight tween with a grow-then-shrink
 * scale. Long indirect shots follow an arc that IUpdate computes each frame. Every path ends in
 * Dropped, which spawns a short-lived explosion and sets the done flag that CanDestroy reports.
 * IDestroy always destroys the ball without pooling.
 */
using UnityEngine;

public class ClientCannonBall : PineGameObject, IFreeGameObject
{
    public Transform DropExplosionPrefab;

    private bool _IsDone;
    private float _Time;
    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private bool _IsLongDistance;

    private bool _CanUpdate;
    private float _UpdateTime;
    private float _UnitHeight;

    private bool _IsDirectly;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time, bool isLongDistance, bool isDirectly)
    {
        _IsDone = false;
        _Time = time;
        _OriPosition = position;
        _OriPosition.z = -4.5f;
        _DesPosition = desPosition;
        _DesPosition.z = -4.5f;
        C_Transform.position = position;
        _IsLongDistance = isLongDistance;
        _CanUpdate = false;
        // This countdown starts at the full flight time and is consumed by IUpdate on the arc
        // path.
        _UpdateTime = _Time;
        if (_IsLongDistance)
        {
            _UnitHeight = 1f;
            // The arc height is one unit plus a third of the distance beyond one, so a 7-unit shot
            // gives 1 + 6/3 = 3.
            _UnitHeight = _UnitHeight + ((_DesPosition - _OriPosition).magnitude - _UnitHeight) / 3;
        }

        _IsDirectly = isDirectly;
    }

    public void Fire()
    {
        if (_IsLongDistance)
        {
            if (_IsDirectly)
            {
                C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, _DesPosition);

                LeanTween.move(gameObject, _DesPosition, _Time).setEase(LeanTweenType.linear).setOnComplete(() =>
                {
                    Dropped();
                    _IsDone = true;
                });

                Vector3 originScale = C_Transform.localScale;

                // The ball starts at half scale, grows back to its original size by mid-flight and
                // shrinks to half again on arrival.
                C_Transform.localScale = originScale * 0.5f;

                LeanTween.scale(gameObject, originScale, _Time * 0.5f).setEase(LeanTweenType.linear).setOnComplete(
                () =>
                {
                    LeanTween.scale(gameObject, originScale * 0.5f, _Time * 0.5f).setEase(LeanTweenType.linear);
                });
            }
            else
            {
                // No move tween is started here; IUpdate moves the ball and detects arrival.
                _CanUpdate = true;

                Vector3 originScale = C_Transform.localScale;

                C_Transform.localScale = originScale * 0.5f;

                // The scale pulse spans 0.4 + 0.4 of the flight time, so the ball is back at half
                // size before it lands.
                LeanTween.scale(gameObject, originScale, _Time * 0.4f).setEase(LeanTweenType.easeOutCubic).setOnComplete(
                () =>
                {
                    LeanTween.scale(gameObject, originScale * 0.5f, _Time * 0.4f).setEase(LeanTweenType.easeOutCubic);
                });
            }
        }
        else
        {
            C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, _DesPosition);

            LeanTween.move(gameObject, _DesPosition, _Time).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                Dropped();
                _IsDone = true;
            });
        }

    }

    public void Dropped()
    {
        _IsDone = true;

        Transform obj = Instantiate(DropExplosionPrefab);

        obj.position = C_Transform.position;
        obj.transform.localScale = new Vector3(1.5f, 1.5f, 1);

        for (int i = 0; i < obj.childCount; i++)
        {
            obj.GetChild(i).GetComponent<ParticleSystem>().Play();
        }

        Destroy(obj.gameObject, 1f);
    }

    public void HideArrowSprite()
    {
        // White times zero is fully transparent, so the sprite vanishes while the object stays in
        // place.
        GetComponent<SpriteRenderer>().color = Color.white * 0f;
    }

    public void IUpdate(float updateTime)
    {
        if (!_IsDone)
        {
            if (_CanUpdate)
            {
                _UpdateTime -= updateTime;
                // Percent runs from 0 at launch to 1 when the countdown reaches zero, and it stays
                // clamped at 1 afterwards.
                float percent = Mathf.InverseLerp(_Time, 0f, _UpdateTime);
                Vector3 newPos = Vector3.Lerp(_OriPosition, _DesPosition, percent);
                // The cosine over -π/2..π/2 is 0 at both ends and 1 midway, so the lift peaks at
                // 0.3 × _UnitHeight; a height of 3 gives 0.9.
                newPos.y += 0.3f * (Mathf.Cos(Mathf.Lerp(-1.5707964f, 1.5707964f, percent)) * _UnitHeight);
                transform.position = newPos;
                // Once percent reaches 1 the ball sits on the target and Dropped runs; _IsDone
                // then stops further updates, so it runs once.
                if ((transform.position - _DesPosition).magnitude <= 0.02f)
                {
                    Dropped();
                    _IsDone = true;
                }
            }
            // Spins 180 degrees per second on every path until done.
            C_Transform.SetEulerZ(C_Transform.eulerAngles.z + 180f * updateTime);
        }
    }

    public void IDestroy(float delayTime)
    {
        DestroyPineGameObject();
    }

    public bool CanDestroy()
    {
        return _IsDone;
    }
}
