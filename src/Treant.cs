/*
 * Defines an elf treant that periodically summons treant minions in addition to its normal
 * attacks. A cooldown timer fills while the treant is neither deploying nor stunned. When the
 * timer is full, the cast starts at once if the treant is searching; otherwise it starts at the
 * end of the current attack round. During a cast the base update is skipped, and UpdateSummon
 * spawns minions after SUMMON_TIME, ends the cast after a further delay and drops the target.
 * Clients are told when a cast starts and when it ends.
 */
using UnityEngine;

public class Treant : ServerSoldier
{
    /// <summary>
    /// These three fields hold the cooldown length from design data, the time gathered toward it,
    /// and whether the skill is ready to cast.
    /// </summary>
    private float _SkillCooldown ;
    private float _SkillCooldownTime;
    private bool _CooledSkill;

    /// <summary>
    /// These four fields track whether a cast is running, its elapsed time, the wait after spawning
    /// before the cast ends, and whether minions were already spawned in this cast.
    /// </summary>
    private bool _IsInSummonState ;
    private float _SummonTime ;
    private float _SummonedDelay;
    private bool _IsSummoned;

    private static readonly float SUMMON_TIME = 0.4f;

    public Treant() : base()
    {
    }

    /// <summary>
    /// Initialize server soldier and object
    /// </summary>
    /// <param name="soldierData"></param>
    /// <param name="teamController"></param>
    /// <param name="layerTeam"></param>
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.TREANT;
        _SkillCooldown =Design_Data.Cooldown;
        _SkillCooldownTime = 0;
        _CooledSkill = false;

        _IsInSummonState = false;
        _SummonTime = 0;
        // With SUMMON_TIME at 0.4, this makes each cast last 2.05 seconds.
        _SummonedDelay = 1.65f;
        _IsSummoned = false;
    }

    /// <summary>
    /// Update soldier possition and state
    /// </summary>
    /// <param name="updateTime"></param>
    public override void UpdateSoldier(float updateTime)
    {
        // While casting, the base update is skipped and only the summon timer advances.
        if (!_IsInSummonState)
        {
            base.UpdateSoldier(updateTime);
        }
        else
        {
            UpdateSummon(updateTime);
        }

        // The timer stops while the skill is ready. It stays frozen for the whole cast until
        // UpdateSummon clears _CooledSkill.
        if (State != SOLDIER_STATE.DEPLOY && !IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING) && !_CooledSkill)
        {
            _SkillCooldownTime += updateTime;
            if (_SkillCooldownTime >= _SkillCooldown)
            {
                _CooledSkill = true;
                _SkillCooldownTime = 0;

                // Outside the search state the ready skill waits, and the attack update casts it
                // when a round ends.
                if (State == SOLDIER_STATE.FIND)
                {
                    SetSummonState();
                }
            }
        }
    }

    /// <summary>
    /// Check need use command move or not
    /// </summary>
    /// <returns></returns>
    public override bool IsInStateNeedStopMarching()
    {
        // Reports true for the whole cast.
        return _IsInSummonState;
    }

    /// <summary>
    /// Update server soldier attack state
    /// </summary>
    /// <param name="updateTime"></param>
    protected override void UpdateSoldierAttack(float updateTime)
    {
        // Expects _EnemyTarget to be set on entry. With a dead target the timer keeps running, and
        // the target is dropped once a full scaled round has passed.
        if (_EnemyTarget.IBattleObjectIsDead())
        {
            _TimeToAttack += updateTime * AttackTimeScale;
            if (_TimeToAttack >= AttackSpeed + Design_Data.AttackFrames * AttackTimeScale)
            {
                OnLoseEnemyTarget();
            }
        }
        else
        {
            _TimeToAttack += updateTime * AttackTimeScale;
            // Example: AttackSpeed 1, AttackDealDamageFrameIndex 0.3, AttackFrames 0.6 and
            // AttackTimeScale 1 place the hit at 1.3 seconds and the round end at 1.6.
            if (_TimeToAttack >= AttackSpeed + Design_Data.AttackDealDamageFrameIndex)
            {
                if (!_IsAttackOnce)
                {
                    _IsAttackOnce = true;
                    // The callback injures the target only if it is still alive when invoked.
                    Attack(() =>
                    {
                        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                        }
                    });
                }
                else if (_TimeToAttack >= AttackSpeed + Design_Data.AttackFrames)
                {
                    _IsAttackOnce = false;
                    _TimeToAttack = 0;
                    DoneAttackRound();

                    // Check cooldown skill
                    if (_CooledSkill)
                    {
                        SetSummonState();
                    }
                    // Check attack again
                    else if (_EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead())
                    {
                        _EnemyTarget = null;
                        // A standing treant keeps its state instead of going through
                        // OnLoseEnemyTarget.
                        if (State != SOLDIER_STATE.STAND)
                        {
                            OnLoseEnemyTarget();
                        }

                    }
                    else if (!CheckIntoAttackRange(_EnemyTarget))
                    {
                        StartFindEnemy(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Check summon state
    /// </summary>
    private void SetSummonState()
    {
        _SummonTime = 0;
        _IsInSummonState = true;
        // Velocity is zeroed so the treant does not drift during the cast.
        _Velocity = Vector3.zero;

        // Send to client
        GameManagerController.Instance.PipeCommand_GC.AddCommand(
                GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_SOLDIER_SKILL_STATE,
                new object[] { ClientID, TeamID, SoldierID, GetPosition().x, GetPosition().y });
    }

    /// <summary>
    /// Update Summon Soldier
    /// </summary>
    private void UpdateSummon(float updateTime)
    {
        _SummonTime += updateTime;
        // Because of the else-if, spawning and ending never happen in the same update. A single
        // long update spawns, and the next call ends the cast.
        if (_SummonTime >= SUMMON_TIME && !_IsSummoned)
        {
            Summon();
            _IsSummoned = true;
        }
        else if (_SummonTime >= SUMMON_TIME + _SummonedDelay)
        {
			_IsInSummonState = false;
			_CooledSkill = false;
            _IsSummoned = false;

            // Send to client
            GameManagerController.Instance.PipeCommand_GC.AddCommand(
                GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_SOLDIER_END_SKILL_STATE,
                new object[] { ClientID,TeamID, SoldierID, GetPosition().x, GetPosition().y });


            // Dropping the target after the cast makes the treant search again.
            OnLoseEnemyTarget();

        }
    }

    /// <summary>
    /// Summon minons script
    /// </summary>
    private void Summon()
    {
        // Get summon position
        float direction = GameManagerController.Instance.GetIsHost() ? 1 : -1;
        // Without a target, the direction follows whether this machine is the host. With a target,
        // it is the sign of the x gap to that target.
        float bondPos = 0;
        if (_EnemyTarget != null)
        {
            direction = _EnemyTarget.GetPosition().x - GetPosition().x;
            direction = Mathf.Abs(direction) / direction;

            if (_EnemyTarget is ServerPillar)
            {
                // For a pillar target, the spawn point is pulled back by the treant's BoundRange
                // against the facing direction. For any other case minions spawn at the treant's
                // x.
                bondPos = -BoundRange;
            }
        }
        // The direction flips when this treant's client is not the home side.
        if (!GameManagerController.Instance.GetIsHome(ClientID))
        {
            direction *= -1f;
        }

        // Example: a home-side treant at x 3 facing a pillar at x 5 with BoundRange 0.5 summons at
        // x 2.5, with y raised by 0.15.
        float summonPosX = GetPosition().x + ((bondPos) * direction);
        float summonPosY = GetPosition().y + 0.15f;
        

        // Summon soldiers
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.UseSpawnCommand(ClientID,
                2, (int)SOLDIER_CLASS.TREANT_MINION, Design_Data.Level, summonPosX,
        summonPosY, 0);
    }
}
