/*
 * Plays a dragon breath attack and its explosion. Awake builds one explosion instance under this
 * object, collects its particle systems and hooks the skeleton's completion event. Fire plays the
 * explosion at once when the dragon is hidden; otherwise it plays the attack animation, whose
 * completion triggers the explosion. Two seconds after the explosion starts, the done flag is set
 * for CanDestroy.
 */
using UnityEngine;
using Spine.Unity;

public class ClientDragonBreath : PineGameObject, IFreeGameObject
{
    public GameObject ExplosionPrefab;

    private SkeletonAnimation _SkeletonAnimation;

    private bool _IsDone;
    private Vector3 _OriginPos;
    private Vector3 _DespPos;
    private bool _IsHide;

    private ParticleSystem[] _Explosions;

    protected override void Awake()
    {
        base.Awake();
        _SkeletonAnimation = GetComponent<SkeletonAnimation>();
        // The handler is hooked only in Awake, so reusing the object from the pool does not add a
        // second handler.
        _SkeletonAnimation.state.Complete += State_Complete;

        var newExplosion = Instantiate(ExplosionPrefab);
        newExplosion.transform.parent = C_Transform;
        var childCount = newExplosion.transform.childCount;
        _Explosions = newExplosion.transform.GetComponentsInChildren<ParticleSystem>();
    }

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.animation.name.Equals("anim_attack_1"))
        {
            PlayExplosion();
        }
    }

    public void Initialize(Vector3 originPos, Vector3 desPos, bool isHide)
    {
        if (isHide)
        {
            // Zero alpha hides the dragon skeleton, but the explosion still plays.
            _SkeletonAnimation.skeleton.a = 0f;
        }
        else
        {
            _SkeletonAnimation.skeleton.a = 1f;
        }

        _IsDone = false;

        _IsHide = isHide;
        _OriginPos = originPos;
        _DespPos = desPos;

        C_Transform.position = _OriginPos;
    }

    public void Fire()
    {
        if (_IsHide)
        {
            PlayExplosion();
        }
        else
        {
            _SkeletonAnimation.state.SetAnimation(0, "anim_attack_1", false);
        }
    }

    private void PlayExplosion()
    {
        for (int i = 0; i < _Explosions.Length; i++)
        {
            _Explosions[i].Play();
        }

        // The done flag waits two seconds in the game manager's delay queue, giving the particles
        // time to play before CanDestroy allows removal.
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            _IsDone = true;
            // The first particle system's parent is put back at local zero.
            _Explosions[0].transform.parent.localPosition = Vector3.zero;
        }, 2f);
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
