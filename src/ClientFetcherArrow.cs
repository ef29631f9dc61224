/*
 * Flies a burning arrow to a target and plays a hit effect there. Awake attaches a fire trail and
 * a stopped hit-spot effect. Initialize resets the path, restarts the trail and shows the sprite.
 * Fire tweens short shots straight to the target, while for long shots IUpdate drives a
 * random-height arc. Both paths end in OnArrivedTargetCoroutine, which hides the arrow, plays the
 * spot effect and then sets the done flag. IDestroy pools the object after a delay, or destroys it
 * with the trail detached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClientFetcherArrow : PineGameObject, IFreeGameObject
{
    [Header("Fire Particle Systems")]
    public Transform FireEffectPrefab;
    public GameObject FireSpotPrefab;

    public ParticleSystem[] FireEffects { get; private set; }
    private bool _IsDone;
    private float _Time;
    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private bool _IsLongDistance;

    private bool _CanUpdate;
    private float _UpdateTime;
    private float _UnitHeight;

    private ParticleSystem _FireSpotEff;

    protected override void Awake()
    {
        base.Awake();
        var childRes = Instantiate(FireEffectPrefab);
        childRes.SetParent(C_Transform);
        childRes.localPosition = PineUtil.VECTOR_3_ZERO;
        FireEffects = childRes.GetComponentsInChildren<ParticleSystem>();
        _FireSpotEff = Instantiate(FireSpotPrefab).GetComponentInChildren<ParticleSystem>();
        _FireSpotEff.transform.parent.SetParent(transform, false);
        _FireSpotEff.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;
        // The spot effect starts stopped and plays only on arrival.
        _FireSpotEff.Stop();
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time, bool isLongDistance)
    {
        _IsDone = false;
        _Time = time;
        _OriPosition = position;
        // The origin depth becomes its own z plus the target's z, and the target moves 3 lower in
        // z; origin z 0 and target z -1 give a path from -1 to -4.
        _OriPosition.z += desPosition.z;
        _DesPosition = desPosition;
        _DesPosition.z += -3f;
        C_Transform.position = position;
        _IsLongDistance = isLongDistance;
        _CanUpdate = false;
        _UpdateTime = _Time;
        if (_IsLongDistance)
        {
            // Each long shot gets its own arc height between 0.5 and 1.
            _UnitHeight = Random.Range(0.5f, 1f);
        }

        if (FireEffects != null && FireEffects.Length > 0)
        {
            FireEffects[0].transform.parent.localEulerAngles = PineUtil.VECTOR_3_ZERO;
            for (int i = FireEffects.Length, j = 0; j < i; j++)
            {
                FireEffects[j].Play();
            }
        }

        // Undoes the transparency that HideArrowSprite set on the previous arrival.
        GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void Fire()
    {
        for (int i = FireEffects.Length, j = 0; j < i; j++)
        {
            FireEffects[j].Play();
        }

        if (_IsLongDistance)
        {
            _CanUpdate = true;

            C_Transform.localScale = Vector3.one * 0.3f;

            // The arrow grows from 0.3 to full size by mid-flight, then shrinks back to 0.3 on
            // arrival.
            LeanTween.scale(gameObject, Vector3.one , _Time / 2).setEase(LeanTweenType.linear).setOnComplete(
                () =>
                {
                    LeanTween.scale(gameObject, Vector3.one * 0.3f, _Time / 2).setEase(LeanTweenType.linear);
                });
        }
        else
        {
            // Short shots turn toward the target once, fly straight and shrink to 0.3 just before
            // arrival.
            C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, _DesPosition);

            LeanTween.move(gameObject, _DesPosition, _Time).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                StartCoroutine(OnArrivedTargetCoroutine());
            });

            LeanTween.scale(gameObject, Vector3.one * 0.3f, _Time * 0.9f).setEase(LeanTweenType.linear);
        }
    }

    public void HideArrowSprite()
    {
        GetComponent<SpriteRenderer>().color = Color.white * 0f;
        for (int i = FireEffects.Length, j = 0; j < i; j++)
        {
            FireEffects[j].Stop();
        }
    }

    IEnumerator OnArrivedTargetCoroutine()
    {
        HideArrowSprite();

        //--> Play Hit Spot Effect
        _FireSpotEff.Play();

        // Waits for the spot effect's duration plus its longest start lifetime plus half a second,
        // for example 1 + 0.5 + 0.5 = 2 seconds.
        yield return new WaitForSeconds(_FireSpotEff.main.duration + _FireSpotEff.main.startLifetime.constantMax + 0.5f);
        _FireSpotEff.Stop();

        _IsDone = true;
    }

    public bool CanDestroy()
    {
        return _IsDone;
    }

    public void IDestroy(float delayTime)
    {
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            // --> Return to Pool System
            if (FireEffects != null && FireEffects.Length > 0)
            {
                FireEffects[0].transform.parent.eulerAngles = PineUtil.VECTOR_3_ZERO;
            }
            // The object returns to the pool 0.25 seconds later through the game manager's delay
            // queue, with the trail still attached.
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
            {
                PoolingSystemHelper.Instance.ReturnToPool(gameObject);
            }, 0.25f);
        }
        else
        {
            // --> No Pool System
            if (FireEffects != null && FireEffects.Length > 0)
            {
                // The trail is detached so it outlives the arrow; with looping off and lifetimes
                // cut to a quarter, it is destroyed on its own 0.25 seconds later.
                FireEffects[0].transform.parent.parent = null;
                FireEffects[0].transform.parent.eulerAngles = PineUtil.VECTOR_3_ZERO;
                for (int i = FireEffects.Length, j = 0; j < i; j++)
                {
                    FireEffects[j].loop = false;
                    FireEffects[j].startLifetime *= 0.25f;
                }
                Destroy(FireEffects[0].transform.parent.gameObject, 0.25f);
            }
            DestroyPineGameObject();
        }
    }

    public void IUpdate(float updateTime)
    {
        if (!_IsDone)
        {
            if (_CanUpdate)
            {
                _UpdateTime -= updateTime;
                float percent = Mathf.InverseLerp(_Time, 0f, _UpdateTime);

                Vector3 newPos = Vector3.Lerp(_OriPosition, _DesPosition, percent);
                // The lift is cos over -π/2..π/2 times _UnitHeight, zero at both ends and full
                // height midway; a height of 0.8 raises the mid-flight point 0.8 above the
                // straight line.
                newPos.y += (Mathf.Cos(Mathf.Lerp(-1.5707964f, 1.5707964f, percent)) * _UnitHeight);
                // Aiming from the current position to the next one before moving keeps the arrow
                // pointed along its arc.
                C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, newPos);
                transform.position = newPos;
                if ((transform.position - _DesPosition).magnitude <= 0.02f)
                {
                    // _CanUpdate is cleared first so later frames cannot restart the coroutine
                    // while _IsDone is still false.
                    _CanUpdate = false;
                    StartCoroutine(OnArrivedTargetCoroutine());
                }
            }
        }
    }
}
