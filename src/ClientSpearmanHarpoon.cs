/*
 * Moves a spearman's harpoon from a start point to a target, with optional fire-tail and chop-fire
 * particles attached. Initialize sets the endpoints one z unit below the given ones, places the
 * harpoon, and plays whichever particles exist. Fire then either starts a straight LeanTween move
 * or enables the arc that IUpdate steps from elapsed time. CanDestroy turns true on arrival. When
 * pooling is on, IDestroy restores the sprite and stops the particles before pooling; otherwise it
 * destroys the object.
 */
using UnityEngine;

public class ClientSpearmanHarpoon : PineGameObject, IFreeGameObject {
    public ParticleSystem FireTailPrefabs;
    public ParticleSystem HarpoonChopFirePrefabs;
    public Vector3 FireTailLocalPos;
    public Vector3 ChopFireLocalPos;

    private bool _IsDone;
    private float _Time;

    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private bool _IsLongDistance;

    private bool _CanUpdate;
    private float _UpdateTime;
    private float _UnitHeight;

    private ParticleSystem _FireTail;
    private ParticleSystem _HarpoonChopFire;

    protected override void Awake() {
        base.Awake();

        // Both particle prefabs are optional; a missing one leaves its field null, and every later
        // use checks for that.
        if (FireTailPrefabs != null) {
            this._FireTail = Instantiate(FireTailPrefabs);
            // Setting transform.parent keeps the world position, so the local position is set
            // right after to place the particle at its configured offset.
            _FireTail.transform.parent = C_Transform;
            _FireTail.transform.localPosition = FireTailLocalPos;
        }

        if (HarpoonChopFirePrefabs != null) {
            this._HarpoonChopFire = Instantiate(HarpoonChopFirePrefabs);
            _HarpoonChopFire.transform.parent = C_Transform;
            _HarpoonChopFire.transform.localPosition = ChopFireLocalPos;
        }
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time, bool isLongDistance) {
        this._IsDone = false;
        this._Time = time;

        this._OriPosition = position;
        this._OriPosition.z = position.z - 1;
        this._DesPosition = desPosition;
        this._DesPosition.z = desPosition.z - 1;

        this.C_Transform.position = _OriPosition;

        this._IsLongDistance = isLongDistance;

        this._CanUpdate = false;
        this._UpdateTime = this._Time;

        if (this._IsLongDistance) {
            // The arc peak is a random 0.2–0.35 units, added in full in IUpdate.
            this._UnitHeight = UnityEngine.Random.Range(0.2f, 0.35f);
        }

        if (this._FireTail != null) {
            _FireTail.Play(true);
        }

        if (this._HarpoonChopFire != null) {
            _HarpoonChopFire.Play(true);
        }
    }

    public void Fire() {
        if (this._IsLongDistance) {
            this._CanUpdate = true;
            C_Transform.localScale = Vector3.one * 0.75f;
            // Long throws grow from 0.75 to 1.05 over the first half of the flight, then shrink to
            // 0.175 over the second half.
            LeanTween.scale(this.gameObject, Vector3.one * 1.05f, this._Time / 2f).setEase(LeanTweenType.linear).setOnComplete(() => {
                LeanTween.scale(this.gameObject, Vector3.one * 0.175f, this._Time / 2f).setEase(LeanTweenType.linear);
            });
        }
        else {
            C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, this._DesPosition);
            LeanTween.move(gameObject, this._DesPosition, this._Time).setEase(LeanTweenType.linear).setOnComplete(() => {
                this._IsDone = true;
            });
            LeanTween.scale(this.gameObject, Vector3.one * 0.5f, this._Time).setEase(LeanTweenType.easeInCubic);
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
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
            // HideArrowSprite sets the colour to all zeros, so the harpoon gets white back before
            // it goes to the pool.
            GetComponent<SpriteRenderer>().color = Color.white;
            if (_FireTail != null)
                _FireTail.Stop();

            if (_HarpoonChopFire != null)
                _HarpoonChopFire.Stop();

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

                // unit goes from 0 to 1 as _UpdateTime runs down from _Time to 0. The cosine of
                // -π/2..π/2 peaks at 1 midway, so with _Time 2 the harpoon is highest at 1 s and
                // sits on the target when time runs out.
                float unit = Mathf.InverseLerp(_Time, 0f, _UpdateTime);
                Vector3 desPos = Vector3.Lerp(_OriPosition, _DesPosition, unit);
                float rotationLerp = Mathf.Lerp(-Mathf.PI / 2f, Mathf.PI / 2f, unit);
                desPos.y += Mathf.Cos(rotationLerp) * _UnitHeight;
                C_Transform.localEulerAngles = Vector3.forward * PineUtil.GetRotationAnim(C_Transform.position, desPos);
                transform.position = desPos;

                // Coming within 0.02 units of the target marks the harpoon done.
                if ((transform.position - _DesPosition).magnitude <= 0.02f) {
                    this._IsDone = true;
                }
            }
        }
    }
    #endregion
}
