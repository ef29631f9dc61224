/*
 * Orc flying rider with two lives. The first time its hp reaches zero while airborne, it falls and
 * continues as a ground unit built from the same-level HORDE design data; the second time, it dies
 * normally. Its harpoons damage whatever target is current when the flight delay expires.
 */
using System;
using UnityEngine;

public class WingsRider : ServerSoldier
{
	public const float DISTANCE_TO_SHOT_HARPOON = 1f;
	public const float DISTANCE_TO_HIDE_HARPOON = 0.4f;
	public const float HARPOON_FLY_DURATION = 0.3f;
	public const float HARPOON_FLY_INSTANCE_DURATION = 0.2f;
	public const float HARPOON_FLY_VERY_FAST_INSTANCE_DURATION = 0.05f;

	private bool _IsRising;
	private bool _IsFallingDown;
	public const float FALLING_DOWN_TIME = 0.25f;

	/// <summary>
	/// Flight delay by distance: 0.3 s beyond 1, 0.2 s within 1, 0.05 s within 0.4.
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
		// Add Delay Method to wait for Fly action
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			OnHarpoonDropped(new Vector3(droppedPosition.x, droppedPosition.y, 0));

		}, durationScale);
	}

	protected void OnHarpoonDropped(Vector3 droppedPosition)
	{
		// Uses _EnemyTarget as it is at landing, not at throw time; nothing is hit if the target
		// was cleared or died.
		if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
		{
			_EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
		}
	}

	/// <summary>
	/// A pillar target is dropped after every round, so the next round searches again.
	/// </summary>
	protected override void DoneAttackRound()
	{
		base.DoneAttackRound();

		// Loss Target
		if ((_EnemyTarget != null) && (_EnemyTarget.GetIBattleObjectPillarId() > -1))
		{
			OnLoseEnemyTarget();
		}
	}

	protected override void CheckDeathState()
	{
		// _IsFallingDown blocks death checks during the fall. While rising, clients get the
		// death-state command but the unit survives through FallDown. Otherwise it dies, its buffs
		// are cleared and the team controller is notified.
		if ((State != SOLDIER_STATE.DEATH) && (!_IsFallingDown) && (_CurrentHp <= 0))
		{
			if (_IsRising)
			{
				GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE, ClientID, TeamID, SoldierID);
				_IsRising = false;
				FallDown();
			}
			else
			{
				State = SOLDIER_STATE.DEATH;
				OnDeath();

				// Reset BuffList
				BuffedList.Clear();

				GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE, ClientID, TeamID, SoldierID);
				// Send Notif to Kills Controller
				_TeamController.OnSoldierDeath();
			}
		}
	}

	public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
	{
		base.Initialize(soldierData, teamController, layerTeam);

		Race = SOLDIER_RACE.ORC;
		JobClass = SOLDIER_CLASS.WINGS_RIDER;

		_IsRising = true;
		_IsFallingDown = false;
	}

	/// <summary>
	/// Switches stats to same-level HORDE data with the special fall-down hp and strips stun and
	/// attack-down debuffs. It also resets attack timing and the target, and stands the unit still.
	/// After 0.45 s the falling flag clears and the enemy search starts.
	/// </summary>
	public void FallDown()
	{
		_IsFallingDown = true;

		// Change Design Data
		Ser_Soldier Design_DataCr = DesignHelper.GetDesignSoldierData(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE, Design_Data.Level);
		Design_DataCr.Hp = DesignHelper.GetDesignWingsRiderFalldownHP(Design_Data.Level);
		Design_Data = Design_DataCr;

		Damage = Design_DataCr.MinDamage;
		DamageArea = Design_DataCr.Area_Damage;
		AttackSpeed = Design_DataCr.Attack_Speed;
		Speed = Design_DataCr.Speed;
		Range = Design_DataCr.Range;

		for (int i = BuffedList.Count - 1; i >= 0; --i)
		{
			if (BuffedList[i].Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING || BuffedList[i].Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN)
			{
				BuffedList.RemoveAt(i);
			}
		}

		UpdateBuffToStates();

		_TimeToAttack = 0;
		_IsAttackOnce = false;

		SoldierType = (SOLDIER_TYPE) Design_DataCr.SoldierType;
		// Target types are rebuilt from the new data, so the fallen unit attacks what a HORDE unit
		// can.
		TargetTypes = new SOLDIER_TYPE[Design_DataCr.Target_Types.Length];
		for (int i = 0; i < TargetTypes.Length; ++i)
		{
			TargetTypes[i] = (SOLDIER_TYPE) Design_DataCr.Target_Types[i];
		}

		_CurrentHp = Design_DataCr.Hp;
		_EnemyTarget = null;
		State = SOLDIER_STATE.STAND;
		// Wait For Animation Done

		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			_IsFallingDown = false;
			StartFindEnemy(true);

		}, 0.45f);
	}

	public override void Upgrade(Ser_Soldier upgradeData)
	{
		// Once fallen, an upgrade takes HORDE data at the upgrade's level instead of the given
		// data.
		if (!_IsRising)
		{
			// Change Design Data
			Ser_Soldier Design_DataCr = DesignHelper.GetDesignSoldierData(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE, upgradeData.Level);
			upgradeData = Design_DataCr;
		}

		base.Upgrade(upgradeData);
	}
}
