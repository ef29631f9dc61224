/*
 * Plays a priest's magic bullet that glides to a target and then bursts into an explosion with a
 * sound. Initialize sets the endpoints and duration, and Fire starts the bullet effect plus a
 * LeanTween move and shrink. When the move completes, it starts the explosion coroutine. That
 * coroutine sets the done flag, which CanDestroy reports, only after the explosion's longest
 * particle start lifetime has passed. IUpdate has no work because tweens drive all motion.
 */
using UnityEngine;
using System.Collections;

public class ClientPriestAttackEff : PineGameObject, IFreeGameObject {

    [Header("Priest Magic Bullet")]
    public GameObject PriestMagicBulletPrefab;
    public GameObject PriestMagicExplosionPrefab;

    bool _IsDone;

    Vector3 _OriginPos;
    Vector3 _DesPos;
    float _Duration;

    private ParticleSystem _PriestMagicBulletEffect;
    private ParticleSystem _PriestMagicExplosionEffect;


    protected override void Awake() {
        base.Awake();

        // Each prefab's particle sits on a child, so its parent, the instantiated root, is what
        // gets attached under this object at local zero.
        _PriestMagicBulletEffect = Instantiate(PriestMagicBulletPrefab).GetComponentInChildren<ParticleSystem>();
        _PriestMagicBulletEffect.transform.parent.SetParent(C_Transform, false);
        _PriestMagicBulletEffect.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;

        _PriestMagicExplosionEffect = Instantiate(PriestMagicExplosionPrefab).GetComponentInChildren<ParticleSystem>();
        _PriestMagicExplosionEffect.transform.parent.SetParent(C_Transform, false);
        _PriestMagicExplosionEffect.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float duration, float radius) {
        this._IsDone = false;

        this._OriginPos = position;
        this._DesPos = desPosition;
        this._Duration = duration;

        this.C_Transform.position = position;
    }


    public void Fire() {
        _PriestMagicBulletEffect.Play(true);

        LeanTween.move(gameObject, _DesPos, _Duration)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() => {
                StartCoroutine(OnMovedToTargetCoroutine());
            });
        // Shrinking to half size finishes at 90% of the flight time, before the move completes.
        LeanTween.scale(this.gameObject, Vector3.one * 0.5f, _Duration * 0.9f).setEase(LeanTweenType.easeOutSine);

    }



    private IEnumerator OnMovedToTargetCoroutine() {
        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_WIDESPREAD_DAMAGE_PRIEST);

        _PriestMagicBulletEffect.Stop();
        _PriestMagicExplosionEffect.Play(true);

        // Waiting the constantMax of the start lifetime lets the longest-lived particles of the
        // burst play out before the object may be freed.
        yield return new WaitForSeconds(_PriestMagicExplosionEffect.main.startLifetime.constantMax);
        _PriestMagicExplosionEffect.Stop(true);
        _IsDone = true;
    }

    #region Free Game Object
    public bool CanDestroy() {
        return this._IsDone;
    }

    public void IDestroy(float delayTime) {
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
            PoolingSystemHelper.Instance.ReturnToPool(this.gameObject);
        }
        else {
            this.DestroyPineGameObject(0f);
        }
    }
    public void IUpdate(float updateTime) {
        // Nothing
    }
    #endregion
}
