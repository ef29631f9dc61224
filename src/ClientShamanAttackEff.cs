/*
 * Plays a shaman's attack effect that turns to face its target, travels there, and ends in an
 * explosion with a sound. Initialize stops both particle systems so a pooled instance starts
 * quiet. Fire aims the effect and starts the travel particle plus a LeanTween move and shrink.
 * When the move completes, a coroutine swaps to the explosion. The done flag that CanDestroy reads
 * is set only after the explosion has played out, and IUpdate does nothing.
 */
using UnityEngine;
using System.Collections;

public class ClientShamanAttackEff : PineGameObject, IFreeGameObject {

    [Header("Particle System Effect")]
    public GameObject ShamanAttackPrefabs;
    public GameObject ShamanAttackExplosionPrefab;

    bool _IsDone;

    Vector3 _OriginPos;
    Vector3 _DesPos;
    float _Duration;

    private ParticleSystem _ShamanAttackEff;
    private ParticleSystem _ShamanAttackExplosionEff;

    protected override void Awake() {
        base.Awake();

        // The particle lives on a child, so its parent root is what gets attached here at local
        // zero.
        _ShamanAttackEff = Instantiate(ShamanAttackPrefabs).GetComponentInChildren<ParticleSystem>();
        _ShamanAttackEff.transform.parent.SetParent(transform, false);
        _ShamanAttackEff.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;

        _ShamanAttackExplosionEff = Instantiate(ShamanAttackExplosionPrefab).GetComponentInChildren<ParticleSystem>();
        _ShamanAttackExplosionEff.transform.parent.SetParent(transform, false);
        _ShamanAttackExplosionEff.transform.parent.localPosition = PineUtil.VECTOR_3_ZERO;
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float duration, float radius) {
        this._IsDone = false;

        this._OriginPos = position;
        this._DesPos = desPosition;
        this._Duration = duration;

        this.C_Transform.position = position;

        this._ShamanAttackEff.Stop(true);
        this._ShamanAttackExplosionEff.Stop(true);
    }

    public void Fire() {
        Vector3 result = _DesPos - _OriginPos;
        // Atan2 of the travel vector gives the heading in degrees; a target straight above the
        // start gives 90.
        float rotationZ = Mathf.Atan2(result.y, result.x) * Mathf.Rad2Deg;
        C_Transform.eulerAngles = Vector3.forward * rotationZ;

        this._ShamanAttackEff.Play(true);

        LeanTween.move(gameObject, _DesPos, _Duration)
                .setEase(LeanTweenType.easeOutSine)
                .setOnComplete(() => {
                    StartCoroutine(OnArrivedToTargetCoroutine());
                });
        // Shrinking to half size finishes at 90% of the travel time, before the move completes.
        LeanTween.scale(this.gameObject, Vector3.one * 0.5f, _Duration * 0.9f).setEase(LeanTweenType.easeOutSine);
    }

    private IEnumerator OnArrivedToTargetCoroutine() {
        _ShamanAttackEff.Stop(true);
        _ShamanAttackExplosionEff.Play(true);

        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_DAMAGE_REDUCTION_SHAMAN);

        // Waits for the longest particle start lifetime plus 0.1 s before stopping the burst and
        // flagging the effect done.
        yield return new WaitForSeconds(_ShamanAttackExplosionEff.main.startLifetime.constantMax + 0.1f);
        _ShamanAttackExplosionEff.Stop(true);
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
