/*
 * Orc spearman whose harpoon shots count toward a chain. A normal attack fires once; then, while
 * shots remain, a berserk combo fires two timed shots per round until the chain is spent. Each
 * shot schedules OnHarpoonDropped after a distance-based flight delay, and that method re-finds
 * the target by its ids before injuring it. Outside berserk and stun, a cooldown resets the chain
 * after ChainCooldown seconds. Entering berserk, leaving it and each reset queue commands for
 * clients on the current key frame.
 */
using System;
using UnityEngine;

public class Spearman : ServerSoldier
{
	public const float DISTANCE_TO_SHOT_HARPOON = 1f;
	public const float DISTANCE_TO_HIDE_HARPOON = 0.4f;
	public const float HARPOON_FLY_DURATION = 0.4f;
	public const float HARPOON_FLY_INSTANCE_DURATION = 0.25f;
	public const float HARPOON_FLY_VERY_FAST_INSTANCE_DURATION = 0.05f;
	public const float HARPOON_FLY_EXTRA_TIME_UNIT = 1.25f;
	public const float SPEED_UNIT_SCALE = 1f;

	/// <summary>
	/// Shots fire while _NumberChainShoots &lt;= _NumberChainShootsMax, which gives NumberShoots
	/// shots per chain; the normal and berserk paths share this counter.
	/// </summary>
	private int _NumberChainShootsMax;
	private int _NumberChainShoots;
	public float _CooldownResetNumberChainsTimeMax;
	private float _CooldownResetNumberChainsTime;

	private bool _IsInBerserkState;
	private float _TimeToAttackInBerserk;
	private bool _IsAttackOnceFirstInBerserk;
	private bool _IsAttackOnceSecondInBerserk;

	private bool _IsStartAttack;
	private bool _IsFindEnemyIntoBerserk;
	/// <summary>
	/// Freezes the reset cooldown after it fires, until berserk starts or ends again.
	/// </summary>
	private bool _IsStopCooldownSkill;
	private bool _IsStartAttackInBerserk;

	public const float AttackFrames_Combo = 0.63f;
	public const float AttackDealDamageFrameIndex_Combo_1 = 0.3f;
	public const float AttackDealDamageFrameIndex_Combo_2 = 0.49f;

	public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
	{
		base.Initialize(soldierData, teamController, layerTeam);

		Race = SOLDIER_RACE.ORC;
		JobClass = SOLDIER_CLASS.SPEARMAN;

		// Init BerSerk State
		_CooldownResetNumberChainsTimeMax = soldierData.ChainCooldown;
		_CooldownResetNumberChainsTime = 0;

		// Init Combo State
		_NumberChainShootsMax = soldierData.NumberShoots - 1;
		_NumberChainShoots = 0;

		_IsInBerserkState = false;
		_TimeToAttackInBerserk = 0;
		_IsAttackOnceFirstInBerserk = false;
		_IsAttackOnceSecondInBerserk = false;

		_IsStartAttack = false;
		_IsFindEnemyIntoBerserk = false;
		_IsStopCooldownSkill = false;
	}

	public override void UpdateSoldier(float updateTime)
	{
		base.UpdateSoldier(updateTime);

		// CooldownNumberHit 
		if (!IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING) && !_IsInBerserkState)
		{
			CooldownNumberHit(updateTime);
		}
	}

	protected override void HandleUpdateAttack(float updateTime)
	{
		if (!_IsInBerserkState)
		{
			UpdateSoldierAttack(updateTime);
		}
		else
		{
			UpdateBerserkState(updateTime);
		}
	}

	protected override void ChangeFromFindToAttackState()
	{
		State = SOLDIER_STATE.ATTACK;
	}

	/// <summary>
	/// The first tick past AttackSpeed only marks the start. Past AttackSpeed +
	/// AttackDealDamageFrameIndex one shot fires, and past AttackSpeed + AttackFrames berserk
	/// begins if shots remain. This method never resets _TimeToAttack; CooldownNumberHit does.
	/// </summary>
	protected override void UpdateSoldierAttack(float updateTime)
	{
		if (_EnemyTarget == null) return;

		_TimeToAttack += (updateTime * AttackTimeScale);
		if (_TimeToAttack >= AttackSpeed && !_IsStartAttack)
		{
			_IsStartAttack = true;
		}

		else if (_TimeToAttack >= (AttackSpeed + Design_Data.AttackDealDamageFrameIndex))
		{
			if (!_IsAttackOnce)
			{
				_IsAttackOnce = true;
				Attack();

				// Add Hit
				_NumberChainShoots++;
			}

			else if (_TimeToAttack >= (AttackSpeed + Design_Data.AttackFrames))
			{
				if (_NumberChainShoots <= _NumberChainShootsMax)
				{
					_IsAttackOnceFirstInBerserk = false;
					_IsAttackOnceSecondInBerserk = false;
					_TimeToAttackInBerserk = 0;
					_IsStartAttackInBerserk = false;
					StartBerserkSkill();
				}
			}
		}
	}

	/// <summary>
	/// Flight delay by distance: 0.4 s beyond 1, 0.25 s within 1, 0.05 s within 0.4. The captured
	/// ids make the landing hit this target even if _EnemyTarget changes meanwhile.
	/// </summary>
	protected override void Attack(Action callback = null)
	{
		float droppedDistance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;

		float durationScale = HARPOON_FLY_DURATION;
		if (droppedDistance <= DISTANCE_TO_SHOT_HARPOON)
		{
			durationScale = HARPOON_FLY_INSTANCE_DURATION;
			if (droppedDistance <= DISTANCE_TO_HIDE_HARPOON)
			{
				durationScale = HARPOON_FLY_VERY_FAST_INSTANCE_DURATION;
			}
		}
		Vector3 droppedPosition = _EnemyTarget.GetPosition();

		// Send to Command
		string targetClientID = _EnemyTarget.GetClientId();
		int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
		int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
		int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

		// Add Delay Method to wait for Fly action
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			OnHarpoonDropped(new Vector3(droppedPosition.x, droppedPosition.y, 0), targetClientID, targetTeamID, targetSoldierID, targetPillarID);

		}, durationScale);
	}

	protected void OnHarpoonDropped(Vector3 droppedPosition, string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
	{
		// A pillar id above -1 selects the pillar lookup; otherwise the soldier is found by team
		// and soldier id. Nothing happens if the kingdom or target is missing or dead.
		if (targetPillarID > -1)
		{
			ServerKingdom sKindom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(targetClientID);
			if (sKindom != null)
			{
				ServerPillar target = sKindom.GetPillar(targetPillarID);
				if (target != null && !target.IBattleObjectIsDead())
				{
					// Attack Enemy
					target.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
				}
			}
		}
		else
		{
			ServerKingdom sKindom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(targetClientID);
			if (sKindom != null)
			{
				ServerSoldier target = sKindom.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
				if (target != null && !target.IBattleObjectIsDead())
				{
					// Attack Enemy
					target.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
				}
			}
		}
	}

	protected override void OnLoseEnemyTarget()
	{
		_EnemyTarget = null;
		_TargetPosition = GetPosition();
		GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, ClientID, TeamID, SoldierID);

		StartFindEnemy(true);
	}

	/// <summary>
	/// The first tick only marks the start. The first shot fires at 0.3 s, the second at 0.49 s
	/// with its flight stretched by 1.25, and the round closes at 0.63 s. The counter rises even
	/// when no shot fires. Example with NumberShoots 4 (max 3): the normal shot makes 1, and round
	/// one makes 2 and 3 and repeats. Round two fires once for 4, then counts 5 without firing and
	/// ends berserk.
	/// </summary>
	private void UpdateBerserkState(float updateTime)
	{
		if ((_EnemyTarget == null) || (_EnemyTarget.IBattleObjectIsDead()))
		{
			_IsAttackOnceFirstInBerserk = false;
			_IsAttackOnceSecondInBerserk = false;
			_IsStartAttackInBerserk = false;
			_TimeToAttackInBerserk = 0;
			OnLoseEnemyTarget();
		}
		else
		{
			// An out-of-range target triggers a new search; the null check below stops the round
			// if that search left no target.
			if (!CheckIntoAttackRange(_EnemyTarget))
			{
				StartFindEnemy(true);
			}
		}

		if (_EnemyTarget == null) return;

		// Attack 2 Times
		_TimeToAttackInBerserk += (updateTime * AttackTimeScale);
		if (_TimeToAttackInBerserk >= 0 && !_IsStartAttackInBerserk)
		{
			_IsStartAttackInBerserk = true;
		}
		else if (_TimeToAttackInBerserk >= AttackDealDamageFrameIndex_Combo_1 && !_IsAttackOnceFirstInBerserk)
		{
			if (_NumberChainShoots <= _NumberChainShootsMax)
			{
				Attack();
			}

			_IsAttackOnceFirstInBerserk = true;
			_NumberChainShoots++;
		}

		else if (_TimeToAttackInBerserk >= AttackDealDamageFrameIndex_Combo_2 && !_IsAttackOnceSecondInBerserk)
		{
			if (_NumberChainShoots <= _NumberChainShootsMax)
			{
				AttackExtra(HARPOON_FLY_EXTRA_TIME_UNIT);
			}

			_IsAttackOnceSecondInBerserk = true;
			_NumberChainShoots++;
		}

		else if (_TimeToAttackInBerserk >= AttackFrames_Combo)
		{
			_IsAttackOnceFirstInBerserk = false;
			_IsAttackOnceSecondInBerserk = false;
			_IsStartAttackInBerserk = false;
			_TimeToAttackInBerserk = 0;

			// When the chain is spent, a pillar target is dropped and berserk ends. Otherwise
			// DoneAttackRound closes the round and the next tick starts another combo.
			if (_NumberChainShoots > _NumberChainShootsMax)
			{
				// Loss Target
				if ((_EnemyTarget != null) && (_EnemyTarget.GetIBattleObjectPillarId() > -1))
				{
					OnLoseEnemyTarget();
				}

				EndBerserkSkill();
			}
			else
			{
				DoneAttackRound();
			}
		}
	}

	private void StartBerserkSkill()
	{
		_IsInBerserkState = true;
		_IsStopCooldownSkill = false;
		// Send Command to Clients
		GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_SKILL_STATE, ClientID, TeamID, SoldierID, GetPosition().x, GetPosition().y);
	}

	private void EndBerserkSkill()
	{
		_IsInBerserkState = false;
		_IsStopCooldownSkill = false;

		// Send Command to Clients
		GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_END_SKILL_STATE, ClientID, TeamID, SoldierID, GetPosition().x, GetPosition().y);
	}

	/// <summary>
	/// Once more than ChainCooldown seconds accumulate, the chain and normal-attack timers reset
	/// and clients are told. The cooldown then stays frozen until StartBerserkSkill or
	/// EndBerserkSkill clears the stop flag.
	/// </summary>
	private void CooldownNumberHit(float updateTime)
	{
		if (_IsStopCooldownSkill) return;

		_CooldownResetNumberChainsTime += updateTime;
		if (_CooldownResetNumberChainsTime > _CooldownResetNumberChainsTimeMax)
		{
			_IsStopCooldownSkill = true;
			_CooldownResetNumberChainsTime = 0;
			_NumberChainShoots = 0;
			_TimeToAttack = 0;
			_IsAttackOnce = false;
			_IsStartAttack = false;
			// Send To Client
			GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_SPEARMAN_RESET_CHAINS, ClientID, TeamID, SoldierID);
		}
	}

	/// <summary>
	/// The chosen flight delay is multiplied by durationScale. Example: beyond 1 unit with scale
	/// 1.25, the delay is 0.4 × 1.25 = 0.5 s.
	/// </summary>
	private void AttackExtra(float durationScale = 1.0f, Action callback = null)
	{
		float droppedDistance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;
		float durationScaleDrop = HARPOON_FLY_DURATION;

		if (droppedDistance <= DISTANCE_TO_SHOT_HARPOON)
		{
			durationScaleDrop = HARPOON_FLY_INSTANCE_DURATION;
			if (droppedDistance <= DISTANCE_TO_HIDE_HARPOON)
			{
				durationScaleDrop = HARPOON_FLY_VERY_FAST_INSTANCE_DURATION;
			}
		}

		Vector3 droppedPosition = _EnemyTarget.GetPosition();
		// Send to Command
		string targetClientID = _EnemyTarget.GetClientId();
		int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
		int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
		int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

		// Add Delay Method to wait for Fly action
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			OnHarpoonDropped(new Vector3(droppedPosition.x, droppedPosition.y, 0), targetClientID, targetTeamID, targetSoldierID, targetPillarID);

		}, durationScaleDrop * durationScale);
	}
}
