/*
 * Sends a magic bullet effect to a target. Awake attaches one particle effect instance under this
 * object. Fire plays the effect while easing the object to the target and shrinking it toward half
 * size. On arrival it restores scale and rotation and runs a coroutine that stops the effect and
 * waits for its particles before setting the done flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClientDruidMagic : PineGameObject, IFreeGameObject
{
    public GameObject DruidMagicBulletPrefabs;

    private bool _IsDone;

    private Vector3 _OriginPos;
    private Vector3 _DesPos;
    private float _Duration;

    private ParticleSystem _DruidMagicBulletEffect;

    protected override void Awake()
    {
        base.Awake();
        var obj = Instantiate(DruidMagicBulletPrefabs);
        _DruidMagicBulletEffect = obj.GetComponentInChildren<ParticleSystem>();
        // With worldPositionStays false the effect keeps its local offsets, which are then zeroed
        // so it rides on the bullet.
        _DruidMagicBulletEffect.transform.parent.SetParent(C_Transform, false);
        _DruidMagicBulletEffect.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float duration)
    {
        _IsDone = false;
        _OriginPos = position;
        _DesPos = desPosition;
        _Duration = duration;

        C_Transform.position = position;
    }

    public void Fire()
    {
        _DruidMagicBulletEffect.Play();

        LeanTween.move(gameObject, _DesPos, _Duration).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            // Restoring full scale means the next Fire, which shrinks toward half, starts from
            // size one.
            C_Transform.localScale = Vector3.one;
            C_Transform.eulerAngles = Vector3.zero;

            StartCoroutine(CompleteMovedToTarget());
        });

        LeanTween.scale(gameObject, Vector3.one * 0.5f, _Duration * 0.9f).setEase(LeanTweenType.easeOutSine);
    }

    IEnumerator CompleteMovedToTarget()
    {
        _DruidMagicBulletEffect.Stop();

        // Waits for the effect's duration plus its longest start lifetime (for example, 1 + 0.5 =
        // 1.5 seconds) so that emitted particles can finish.
        yield return new WaitForSeconds(_DruidMagicBulletEffect.main.duration + _DruidMagicBulletEffect.main.startLifetime.constantMax);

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
