/*
 * Flies a spinning axe from a start point to a target, mirrored to the thrower's facing. It moves
 * either by a straight LeanTween move or along an arc stepped in IUpdate. Initialize places and
 * resets the axe, flipping its x scale by the direction sign. Fire starts the movement, a size
 * tween and an endless spin coroutine. CanDestroy reports arrival, and IDestroy, the only place
 * the spin ends, stops it before pooling or destroying.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class ClientThrowerAxeWindCutter : PineGameObject, IFreeGameObject {

    [SpineAnimation("","")]
    public string ATTACK_ANIM;

    private bool _IsDone;
    private float _Time;

    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private bool _IsLongDistance;

    private bool _CanUpdate;
    private float _UpdateTime;
    private float _UnitHeight;
    private int _UnitDirection;

    private SkeletonAnimation _SkeletonAnimation;

    private Coroutine _RotationCoroutine;

    protected override void Awake() {
        base.Awake();
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time, bool isLongDistance, int unitDirection, bool isStraight = false) {
        this._IsDone = false;
        this._Time = time;

        this._OriPosition = position;
        // Both endpoints take their depth from the target's z minus 0.1, so the whole flight stays
        // at one depth.
        this._OriPosition.z = desPosition.z - 0.1f;
        this._DesPosition = desPosition;
        this._DesPosition.z = desPosition.z - 0.1f;
        this._UnitDirection = unitDirection;

        this.C_Transform.position = _OriPosition;
        this.C_Transform.localScale = Vector3.one * 0.3f;
        // Multiplying the x scale by the direction mirrors the axe; with direction -1 the scale
        // becomes (-0.3, 0.3, 0.3).
        this.C_Transform.localScale = new Vector3(this.C_Transform.localScale.x * _UnitDirection, this.C_Transform.localScale.y, this.C_Transform.localScale.z);
        this.C_Transform.eulerAngles = Vector3.zero;

        this._IsLongDistance = isLongDistance;

        this._CanUpdate = false;
        this._UpdateTime = this._Time;

        if (this._IsLongDistance) {
            // A straight throw gets an arc peak of at most 0.05 units, and a curved one gets
            // 0.15–0.25.
            if (isStraight) {
                this._UnitHeight = UnityEngine.Random.Range(0.0f, 0.05f);
            }
            else {
                this._UnitHeight = UnityEngine.Random.Range(0.15f, 0.25f);
            }
        }
    }

    public void Fire() {
        // The captured scale already carries the mirror sign, so every size tween keeps the axe
        // facing the same way.
        Vector3 scale = C_Transform.localScale;
        if (this._IsLongDistance) {
            this._CanUpdate = true;
            C_Transform.localScale = scale * 0.85f;
            LeanTween.scale(this.gameObject, scale * 1.1f, this._Time / 2f).setEase(LeanTweenType.linear).setOnComplete(() => {
                LeanTween.scale(this.gameObject, scale * 0.85f, this._Time / 2f).setEase(LeanTweenType.linear);
            });
        }
        else {
            LeanTween.move(gameObject, this._DesPosition, this._Time).setEase(LeanTweenType.linear).setOnComplete(() => {
                this._IsDone = true;
            });
            LeanTween.scale(this.gameObject, scale * 0.85f, this._Time).setEase(LeanTweenType.easeInCubic);
        }

        // The spin runs opposite to the facing sign: direction 1 spins at -800°/s, and a negative
        // direction spins at +800°/s.
        int signRotation = -1;
        if (_UnitDirection < 0) {
            signRotation = 1;
        }

        _RotationCoroutine = StartCoroutine(RotationAnimCoroutine(signRotation));
    }

    public void HideArrowSprite() {
    }

    IEnumerator RotationAnimCoroutine(int unit) {
        Vector3 euler = C_Transform.eulerAngles;
        float speed = 800f * unit;
        // The loop has no exit; the handle kept in _RotationCoroutine is what lets IDestroy stop
        // it.
        while (true) {
            euler.z += speed * Time.deltaTime;
            C_Transform.eulerAngles = euler;
            yield return null;
        }
    }

    #region Free game object
    public bool CanDestroy() {
        return this._IsDone;
    }

    public void IDestroy(float delayTime) {
        if (_RotationCoroutine != null) {
            StopCoroutine(_RotationCoroutine);
            _RotationCoroutine = null;
        }

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
            PoolingSystemHelper.Instance.ReturnToPool(this.gameObject);
        }
        else {
            this.DestroyPineGameObject(0f);
        }
    }

    public void IUpdate(float updateTime) {
        if (!_IsDone) {
            if (_CanUpdate) {
                _UpdateTime -= updateTime;

                float unit = Mathf.InverseLerp(_Time, 0f, _UpdateTime);
                Vector3 desPos = Vector3.Lerp(_OriPosition, _DesPosition, unit);
                float rotationLerp = Mathf.Lerp(-Mathf.PI / 2f, Mathf.PI / 2f, unit);
                // The position is set without turning the axe to face its path, because the spin
                // coroutine sets the rotation.
                desPos.y += Mathf.Cos(rotationLerp) * _UnitHeight;
                transform.position = desPos;

                if ((transform.position - _DesPosition).magnitude <= 0.02f) {
                    this._IsDone = true;
                }
            }
        }
    }
    #endregion
}
