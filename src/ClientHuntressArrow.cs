/*
 * Drives a single arrow from a start point to a target and reports when it has landed. It moves
 * either by a straight LeanTween move or along an arc that it computes itself. A caller runs
 * Initialize, then Fire. On the long path an outside driver must keep calling IUpdate with elapsed
 * time, while the short path finishes on its own through LeanTween. CanDestroy turns true on
 * arrival, after which IDestroy stops the attached fire effect and either pools or destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class ClientHuntressArrow : PineGameObject, IFreeGameObject {
    public ParticleSystem FireEffect { get; private set; }

    [Header("Fire Effect Prefab")]
    public Transform FireEffectPrefab;

    private bool _IsDone;
    private float _Time;

    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private bool _IsLongDistance;

    private bool _CanUpdate;
    private float _UpdateTime;
    private float _UnitHeight;

    protected override void Awake() {
        base.Awake();

        // The fire particle is made once per instance and kept as a child at the arrow's origin,
        // so a pooled arrow replays the same effect instead of creating a new one.
        FireEffect = Instantiate(FireEffectPrefab).GetComponent<ParticleSystem>();
        FireEffect.transform.SetParent(transform, false);
        FireEffect.transform.localPosition = PineUtil.VECTOR_3_ZERO;
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time, bool isLongDistance) {
        this._IsDone = false;
        this._Time = time;

        this._OriPosition = position;
        this._OriPosition.z = -3;
        this._DesPosition = desPosition;
        this._DesPosition.z = -3;

        this.C_Transform.position = position;

        this._IsLongDistance = isLongDistance;

        this._CanUpdate = false;
        this._UpdateTime = this._Time;

        // Arc height grows with range: 1 plus a third of the distance past 1. A 4-unit shot gives
        // 1 + 3/3 = 2, and IUpdate then lifts the midpoint by 0.3 × 2 = 0.6.
        if (this._IsLongDistance) {
            this._UnitHeight = 1f / 2 * 2;
            this._UnitHeight += ((this._DesPosition - this._OriPosition).magnitude - this._UnitHeight) / 3;
        }
    }

    /// <summary>
    /// Waits 0.03 s, then clears before playing, so a reused arrow starts its fire trail with no
    /// leftover particles.
    /// </summary>
    IEnumerator DelayParticle() {
        yield return new WaitForSeconds(0.03f);
        this.FireEffect.Clear(true);
        this.FireEffect.Play(true);
    }

    public void Fire() {
        StartCoroutine(DelayParticle());

        if (this._IsLongDistance) {
            this._CanUpdate = true;
            C_Transform.localScale = Vector3.one * 0.3f;
            LeanTween.scale(this.gameObject, Vector3.one, this._Time / 2f).setEase(LeanTweenType.linear).setOnComplete(() => {
                LeanTween.scale(this.gameObject, Vector3.one * 0.3f, this._Time / 2f).setEase(LeanTweenType.linear);
            });
        }
        else {
            C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, this._DesPosition);
            LeanTween.move(gameObject, this._DesPosition, this._Time).setEase(LeanTweenType.linear).setOnComplete(() => {
                this._IsDone = true;
            });
            LeanTween.scale(this.gameObject, Vector3.one * 0.3f, this._Time * 0.9f).setEase(LeanTweenType.linear);
        }
    }

    public void HideArrowSprite() {
        GetComponent<SpriteRenderer>().color = Color.white * 0;
    }

    #region Free game object
    public bool CanDestroy() {
        return this._IsDone;
    }

    public void IDestroy(float delayTime) {
        FireEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
            C_Transform.position = Vector3.up * 1000;
            PoolingSystemHelper.Instance.ReturnToPool(this.gameObject);
        }
        else {
            DestroyPineGameObject(0f);
        }
    }

    public void IUpdate(float updateTime) {
        if (!_IsDone) {
            if (_CanUpdate) {
                _UpdateTime -= updateTime;

                // unit goes from 0 to 1 as _UpdateTime runs down from _Time to 0, clamped at both
                // ends. The cosine of the -π/2..π/2 sweep is 0 at both ends and 1 midway, so the
                // arrow peaks halfway and comes down onto the target.
                float unit = Mathf.InverseLerp(_Time, 0f, _UpdateTime);
                Vector3 desPos = Vector3.Lerp(_OriPosition, _DesPosition, unit);
                float rotationLerp = Mathf.Lerp(-Mathf.PI / 2f, Mathf.PI / 2f, unit);
                desPos.y += 0.3f * (Mathf.Cos(rotationLerp) * _UnitHeight);
                C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, desPos);
                transform.position = desPos;

                if ((transform.position - _DesPosition).magnitude <= 0.02f) {
                    this._IsDone = true;
                }
            }
        }
    }
    #endregion
}
