/*
 * Orc axe soldier that keeps the shared soldier behaviour and adds a particle wave to its attacks.
 * Awake builds the effect once per soldier and attaches it, and each Spine event raised during
 * either attack animation replays it.
 */
using System;
using UnityEngine;
using Spine;

public class ClientAxe : ClientSoldier
{
    #region Behaviour Methods

    [Header("Axe Attack Wave")]
    public GameObject AxeAttackPrefab;
    private ParticleSystem AxeAttackEffect;

    #endregion


    #region Behaviours

    protected override void Awake()
    {
        base.Awake();
        // The particle system sits on a child of the prefab instance, so its parent is the object
        // attached to the soldier transform below.
        AxeAttackEffect = Instantiate(AxeAttackPrefab).GetComponentInChildren<ParticleSystem>();
        // Passing false keeps the prefab's local offsets instead of its world position when
        // reparenting.
        AxeAttackEffect.transform.parent.SetParent(C_Transform, false);
        AxeAttackEffect.transform.localPosition = new Vector3(0.13f, 0.17f, -0.05f);
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);


        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.AXE;


    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2))
        {
            // Play(true) also plays any child particle systems.
            AxeAttackEffect.Play(true);
        }
    }
    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1.0f), Vector3.zero);
    }

    /// <summary>
    /// The callback is ignored here, and every attack plays ATTACK_1 once without looping.
    /// </summary>
    protected override void Attack(Action callback)
    {
        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1, false);
    }
    #endregion
}
