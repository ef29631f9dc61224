/*
 * Necromancer is an undead soldier whose skill timer, once full, puts it into a summon state that
 * replaces its normal update. Summoning starts straight away while it is finding a target, or
 * after the current attack round ends. Halfway through the summon animation it spawns a unit once;
 * after the animation plus a delay it leaves the state, tells clients and drops its target.
 */
using MessagePack;
using UnityEngine;

public class Necromancer : ServerSoldier
{
    /// <summary>
    /// Skill cooldown length in seconds, taken from design data.
    /// </summary>
    private float _SkillCooldown;
    private float _SkillCooldownTime;
    private bool _CooledSkill;

    /// <summary>
    /// While true, UpdateSoldier runs UpdateSummon instead of the base update, and the skill timer
    /// is paused.
    /// </summary>
    private bool _IsInSummonState;
    private float _SummonTime;

    private readonly float ANIMATION_SUMMON_FRAMES_TIME = 0.83f;
    private float _SummonedDelay;
    private bool _IsSummoned;

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.NECROMANCER;

        _SkillCooldown = Design_Data.Cooldown;
        _SkillCooldownTime = 0;
        _CooledSkill = false;

        _IsInSummonState = false;
        _SummonTime = 0;
        // Summon ends at 0.83 + 1.5 = 2.33 seconds after it starts.
        _SummonedDelay = 1.5f;
        _IsSummoned = false;
    }

    public override void UpdateSoldier(float updateTime)
    {
        if (!_IsInSummonState) base.UpdateSoldier(updateTime);
        else UpdateSummon(updateTime);

        // The timer counts only outside deploy, stun and summon; once it is full, the flag stays
        // set until a summon finishes, even if summoning must wait.
        if (State != SOLDIER_STATE.DEPLOY && !IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING) && !_IsInSummonState)
        {
            _SkillCooldownTime += updateTime;
            if (_SkillCooldownTime >= _SkillCooldown)
            {
                _CooledSkill = true;
                _SkillCooldownTime = 0;

                if (State == SOLDIER_STATE.FIND)
                {
                    SetSummonState();
                }
            }
        }
    }

    public override bool IsInStateNeedStopMarching()
    {
        return _IsInSummonState;
    }

    protected override void UpdateSoldierAttack(float updateTime)
    {
        if (_EnemyTarget.IBattleObjectIsDead())
        {
            _TimeToAttack += updateTime * AttackTimeScale;
            // For a dead target, the full attack frames, scaled by AttackTimeScale, must pass
            // before the target is dropped.
            if (_TimeToAttack >= (AttackSpeed + Design_Data.AttackFrames * AttackTimeScale))
            {
                OnLoseEnemyTarget();
            }
        }
        else
        {
            _TimeToAttack += updateTime * AttackTimeScale;
            if (_TimeToAttack >= (AttackSpeed + Design_Data.AttackDealDamageFrameIndex))
            {
                if (!_IsAttackOnce)
                {
                    _IsAttackOnce = true;
                    // Attack runs once per round; its callback injures only if the target is still
                    // present and alive when it runs.
                    Attack(() =>
                    {
                        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
                        }
                    });
                }
                else if (_TimeToAttack >= (AttackSpeed + Design_Data.AttackFrames))
                {
                    _IsAttackOnce = false;
                    _TimeToAttack = 0;
                    DoneAttackRound();

                    // A ready skill takes priority over re-checking the target at the end of a
                    // round.
                    if (_CooledSkill)
                    {
                        SetSummonState();
                    }
                    else
                    {
                        if (_EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget = null;
                            if (State != SOLDIER_STATE.STAND) OnLoseEnemyTarget();
                        }
                        else if (!CheckIntoAttackRange(_EnemyTarget))
                        {
                            StartFindEnemy(true);
                        }
                    }
                }
            }
        }
    }

    private void SetSummonState()
    {
        _SummonTime = 0;
        _IsInSummonState = true;

        _Velocity = Vector3.zero;
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_SKILL_STATE,
            new object[]
            {
                ClientID, TeamID, SoldierID,
                GetPosition().x, GetPosition().y
            });
    }

    private void UpdateSummon(float updateTime)
    {
        _SummonTime += updateTime;
        // Because of the else, the end check is skipped on the tick the spawn happens.
        if (_SummonTime >= (ANIMATION_SUMMON_FRAMES_TIME * 0.5f) && !_IsSummoned)
        {
            Summon();

            _IsSummoned = true;
        }
        else if (_SummonTime >= ANIMATION_SUMMON_FRAMES_TIME + _SummonedDelay)
        {
            _IsInSummonState = false;
            _CooledSkill = false;
            _IsSummoned = false;

            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_END_SKILL_STATE,
                new object[]
                {
                    ClientID, TeamID, SoldierID,
                    GetPosition().x, GetPosition().y
                });

            // Dropping the target makes the necromancer search anew after summoning.
            OnLoseEnemyTarget();
        }
    }

    private void Summon()
    {
        // Without a target, the direction is +1 on the host and -1 otherwise; with one, it is the
        // sign of the x gap to it.
        float direction = GameManagerController.Instance.GetIsHost() ? 1 : -1;
        float additionalDistanceX = 0;
        if (_EnemyTarget != null)
        {
            direction = _EnemyTarget.GetPosition().x - GetPosition().x;
            direction = Mathf.Abs(direction) / direction;
            if(_EnemyTarget is ServerPillar)
            {
                // For a pillar target, the spawn x is shifted by BoundRange against the direction;
                // for example, with direction +1 and BoundRange 0.3, x = position - 0.3.
                additionalDistanceX = -BoundRange;
            }
        }
        if (!GameManagerController.Instance.GetIsHome(ClientID))
        {
            direction *= -1;
        }

        float x = GetPosition().x + additionalDistanceX * direction;
        float y = GetPosition().y + 0.15f;

        // Spawns at the necromancer's design level, with fixed arguments 4 and 27, at 0.15 above
        // its y.
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.UseSpawnCommand(ClientID, 4, 27, Design_Data.Level, x, y, 0);
    }
}
