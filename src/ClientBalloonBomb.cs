/*
 * Moves a spinning bomb in a straight line at constant speed to a target and explodes it there.
 * Initialize resets the done flag and creates a fresh explosion instance. Fire starts the move,
 * and its completion sets the flag, plays the bomb sound, places the explosion at the landing
 * point and plays it. IUpdate spins the bomb until the flag is set.
 */
using UnityEngine;

public class ClientBalloonBomb : PineGameObject, IFreeGameObject
{
    public GameObject BombExplosionPrefab;
    private bool _IsDone;
    private float _Time;
    private Vector3 _OriPosition;
    private Vector3 _DesPosition;

    private GameObject BombExplosion;
    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize(Vector3 position, Vector3 desPosition, float time)
    {
        _IsDone = false;
        _Time = time;
        _OriPosition = position;
        _OriPosition.z = -3f;
        _DesPosition = desPosition;
        _DesPosition.z = -3f;
        // The bomb starts at the caller's z, while the move ends at depth -3.
        C_Transform.position = position;

        BombExplosion = Instantiate(BombExplosionPrefab);
    }

    public void Fire()
    {
        LeanTween.move(gameObject, _DesPosition, _Time).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            _IsDone = true;
            AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_BOMB_BALLOON, 1f);
            BombExplosion.transform.position = C_Transform.position;
            // Each direct child of the explosion must carry a ParticleSystem, since Play is called
            // on each one without a check.
            for (int i = 0; i < BombExplosion.transform.childCount; i++)
            {
                ParticleSystem particle = BombExplosion.transform.GetChild(i).GetComponent<ParticleSystem>();
                particle.Play();
            }
            Destroy(BombExplosion, 3f);
        });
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
        if (!_IsDone)
        {
            // Adds 500 degrees per second to the z angle.
            C_Transform.eulerAngles = new Vector3(C_Transform.localEulerAngles.x, C_Transform.localEulerAngles.y, C_Transform.localEulerAngles.z + updateTime * 500);
        }
    }
}
