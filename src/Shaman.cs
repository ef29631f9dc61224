/*
 * Orc shaman soldier that throws a delayed projectile at its target. On landing, the projectile
 * damages the target and nearby enemy soldiers and applies an attack-down debuff to them. Attack
 * measures the distance to pick a flight delay, captures the target's ids and position, and
 * schedules ShamanAttack on the shared delay queue. GetNearestEnemyTarget scans the soldiers and
 * pillars of every kingdom other than this soldier's own. When the target is lost, a lose-target
 * command goes to clients for the current key frame and the enemy search restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shaman : ServerSoldier
{
	public const float DISTANCE_TO_SHOT_ARROW = 1.75f;
	public const float DISTANCE_TO_SHOT_HIDE_ARROW = 0.1f;
	public const float ARROW_FLY_DURATION = 0.5f;
	public const float ARROW_FLY_INSTANCE_DURATION = 0.2f;
	public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.1f;

	public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
	{
		base.Initialize(soldierData, teamController, layerTeam);

		Race = SOLDIER_RACE.ORC;
		JobClass = SOLDIER_CLASS.SHAMAN;
	}

	/// <summary>
	/// Requires a non-null _EnemyTarget. Flight delay by distance: beyond 1.75 it is 0.5 s, within
	/// 1.75 it is 0.2 s, and within 0.1 it is 0.1 s.
	/// </summary>
	protected override void Attack(Action callback = null)
	{
		float durationScale = ARROW_FLY_DURATION;
		float droppedDistance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;
		if (droppedDistance <= DISTANCE_TO_SHOT_ARROW)
		{
			durationScale = ARROW_FLY_INSTANCE_DURATION;
			if (droppedDistance <= DISTANCE_TO_SHOT_HIDE_ARROW)
			{
				durationScale = ARROW_FLY_VERY_FAST_INSTANCE_DURATION;
			}
		}
		Vector3 droppedPosition = _EnemyTarget.GetPosition();
		// The landing point handed to the area check in ShamanAttack is flattened to z = 0.
		droppedPosition.z = 0;

		// The ids are captured now so that ShamanAttack can confirm, when the delay fires, that
		// _EnemyTarget is still the same object before hitting it directly.
		string targetClientID = _EnemyTarget.GetClientId();
		int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
		int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
		int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

		// Add Delay Method to wait for Fly action
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			ShamanAttack(droppedPosition, targetClientID, targetTeamID, targetSoldierID, targetPillarID);

		}, durationScale);
	}

	protected override void DoneAttackRound()
	{
		base.DoneAttackRound();
		// Clearing the target first makes OnLoseEnemyTarget treat it as dead, so the lose-target
		// command is always sent after a round.
		_EnemyTarget = null;
		OnLoseEnemyTarget();
	}

	/// <summary>
	/// Returns null if nothing qualifies. nearestTarget carries over from one kingdom to the next,
	/// so a later kingdom can replace an earlier pick.
	/// </summary>
	protected override IServerBattleObject GetNearestEnemyTarget()
	{
		IServerBattleObject nearestTarget = null;
		float nearestDist = int.MaxValue;
		float targetBackRange = DesignHelper.GetDesignOverall(1).RangeFindTroopBack;

		Vector3 pos = GetPosition();

		bool isFindAir = false;
		for (int i = 0; i < TargetTypes.Length; ++i)
		{
			if (TargetTypes[i] == SOLDIER_TYPE.AIR)
			{
				isFindAir = true;
				break;
			}
		}

		bool isHome = GameManagerController.Instance.GetIsHome(ClientID);
		// Becomes true once the pick is a soldier without the attack-down debuff. From then on,
		// soldiers that already carry that debuff are skipped.
		bool isFullAttackerDebufOnEnemy = false;

		List<ServerKingdom> checkList = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
		for (int i = 0; i < checkList.Count; ++i)
		{
			ServerKingdom sKindom = checkList[i];
			// check controller
			if (sKindom.ClientID.Equals(ClientID))
			{
				continue;
			}

			for (int r = 0; r < sKindom.TeamSoldiers.Count; ++r)
			{
				ServerTeamSoldier sTroop = sKindom.TeamSoldiers[r];
				if (!CheckCanAttackTargetTeam(sTroop))
				{
					continue;
				}

				// Find Target in TeamSoldier
				for (int a = 0; a < sTroop.Soldiers.Count; ++a)
				{
					ServerSoldier target = sTroop.Soldiers[a];
					if (!CheckCanAttackSoldierType(target.SoldierType) || !CheckCanAttackTargetSoldier(target))
					{
						continue;
					}

					if (isFullAttackerDebufOnEnemy)
					{
						if (target.IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
						{
							continue;
						}
					}

					// A target counts as behind when it lies further along x (greater x for a
					// home-side soldier, smaller x otherwise). Behind targets may be taken up to
					// RangeFind even when outside attack range.
					bool isBackTarget = (isHome && (pos.x < target.GetPosition().x)) || (!isHome && (pos.x > target.GetPosition().x));
					float distance = (target.GetPosition() - pos).magnitude;
					float distanceFixed = target.BoundRange + BoundRange;
					// The gap is the centre distance minus both bound ranges. Example: centres 5
					// apart with bound ranges of 0.5 each leave 4, which is in range when
					// RangeFindTroopBack + Range is at least 4.
					float remainDistance = distance - distanceFixed;

					bool isInRange = (remainDistance <= (targetBackRange + Range));
					bool isInRangeFind = (remainDistance <= Design_Data.RangeFind);

					// Soldiers become candidates only when GetIsRangerType() is true; otherwise
					// nearestTarget can come only from the pillar search.
					if (GetIsRangerType())
					{
						// Ranger will find the air enemies faster than others
						if (isFindAir && (target.GetSoldierType() == SOLDIER_TYPE.AIR))
						{
							// For an air candidate: an empty pick takes it, and a non-air pick is
							// replaced by it. An air pick is replaced by a strictly closer one, or
							// by one without the debuff while the flag is still false.
							if (nearestTarget == null)
							{
								if (isInRange)
								{
									nearestTarget = target;
									nearestDist = distance;
								}
								else
								{
									if (isBackTarget && isInRangeFind)
									{
										nearestTarget = target;
										nearestDist = distance;
									}
								}
							}
							else if (nearestTarget.GetSoldierType() == SOLDIER_TYPE.AIR)
							{
								IServerBattleObject sCrTarget = null;
								if (isInRange)
								{
									sCrTarget = target;
								}
								else
								{
									if (isBackTarget && isInRangeFind)
									{
										sCrTarget = target;
									}
								}

								if (sCrTarget != null)
								{
									if (nearestTarget == null)
									{
										nearestTarget = sCrTarget;
									}
									else
									{
										if ((nearestTarget.GetPosition() - pos).sqrMagnitude > (sCrTarget.GetPosition() - pos).sqrMagnitude)
										{
											nearestTarget = sCrTarget;
										}
										else
										{
											if (!isFullAttackerDebufOnEnemy)
											{
												if (!((ServerSoldier) sCrTarget).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
												{
													nearestTarget = sCrTarget;
												}
											}
										}
									}
								}
							}
							else
							{
								// ISInRange
								if (isInRange)
								{
									nearestTarget = target;
								}
								else
								{
									if (isBackTarget && isInRangeFind)
									{
										nearestTarget = target;
									}
								}
							}
						}
						else if (nearestTarget == null || nearestTarget.GetSoldierType() != SOLDIER_TYPE.AIR)
						{
							IServerBattleObject sCrTarget = null;
							if (isInRange)
							{
								sCrTarget = target;
							}
							else
							{
								if (isBackTarget && isInRangeFind)
								{
									sCrTarget = target;
								}
							}

							if (sCrTarget != null)
							{
								if (nearestTarget == null)
								{
									nearestTarget = sCrTarget;
								}
								else
								{
									if ((nearestTarget.GetPosition() - pos).sqrMagnitude > (sCrTarget.GetPosition() - pos).sqrMagnitude)
									{
										nearestTarget = sCrTarget;
									}
									else
									{
										if (!isFullAttackerDebufOnEnemy)
										{
											if (!((ServerSoldier) sCrTarget).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
											{
												nearestTarget = sCrTarget;
											}
										}
									}
								}
							}
						}
					}

					if (!isFullAttackerDebufOnEnemy)
					{
						if (nearestTarget is ServerSoldier)
						{
							if (!((ServerSoldier) nearestTarget).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
							{
								isFullAttackerDebufOnEnemy = true;
							}
						}
					}
				}
			}

			// Only Find Pillar Enemy
			if (nearestTarget == null)
			{
				// With no pick yet, this kingdom's nearest live pillar is taken, measured as
				// centre distance minus its bound range and compared against nearestDist.
				for (int index = 0; index < sKindom.Pillars.Count; ++index)
				{
					ServerPillar target = sKindom.Pillars[index];
					if (target.State == PILLAR_STATE.DEATH) continue;

					float distance = (target.Position - pos).magnitude - target.BoundRange;

					if (distance < nearestDist)
					{
						nearestTarget = target;
						nearestDist = distance;
					}
				}
			}
			else
			{
				// With a pick already, this kingdom's nearest live pillar replaces it only if the
				// pillar's x lies between this soldier and the pick. Example: soldier at x = 0 and
				// pick at x = 5 with a pillar at x = 3 switches to the pillar, but a pillar at x =
				// -2 does not.
				IServerBattleObject crNearPillar = null;
				float crDistance = int.MaxValue;
				for (int index = 0; index < sKindom.Pillars.Count; ++index)
				{
					ServerPillar target = sKindom.Pillars[index];
					if (target.State == PILLAR_STATE.DEATH) continue;

					float distance = (target.Position - pos).magnitude - target.BoundRange;

					if (distance < crDistance)
					{
						crNearPillar = target;
						crDistance = distance;
					}
				}

				if (crNearPillar != null)
				{
					bool isCanAttack = (crNearPillar.GetPosition().x >= pos.x && crNearPillar.GetPosition().x <= nearestTarget.GetPosition().x) ||
					                   (crNearPillar.GetPosition().x <= pos.x && crNearPillar.GetPosition().x >= nearestTarget.GetPosition().x);
					if (isCanAttack)
					{
						nearestTarget = crNearPillar;
					}
				}
			}
		}

		return nearestTarget;
	}

	protected override void OnLoseEnemyTarget()
	{
		// A null target counts as dead, so clients are told only about cleared or dead targets;
		// StartFindEnemy receives the same flag.
		bool isTargetDie = (_EnemyTarget == null) || (_EnemyTarget.IBattleObjectIsDead());

		_TimeToAttack = 0;
		_IsAttackOnce = false;
		_EnemyTarget = null;

		// Send Command DataLoseTarget
		if (isTargetDie)
		{
			GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, ClientID, TeamID, SoldierID);
		}

		// Start Finding Enemy
		StartFindEnemy(isTargetDie);
	}

	/// <summary>
	/// Unlike OnLoseEnemyTarget, this always sends the command, resets _TargetPosition and searches
	/// with true; it runs after a pillar is hit.
	/// </summary>
	private void OnLoseEnemyTargetSendToClient()
	{
		_TimeToAttack = 0;
		_IsAttackOnce = false;
		_EnemyTarget = null;
		_TargetPosition = GetPosition();

		// Send Command DataLoseTarget
		GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, ClientID, TeamID, SoldierID);

		// Start Finding Enemy
		StartFindEnemy(true);
	}

	/// <summary>
	/// Only live soldiers get the debuff. It uses Design_Data's bonus percent and duration, with an
	/// update time of twice the duration.
	/// </summary>
	private void AddAttackDownEffectToUnit(IServerBattleObject battleObject)
	{
		// Add Debuff 
		if (battleObject is ServerSoldier)
		{
			var state = ((ServerSoldier) battleObject).State;
			if (state != SOLDIER_STATE.DEATH)
			{
				// Add Design Data to Skill Controller
				var skillEffect = new BuffEffect();
				skillEffect.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN;
				skillEffect.AttackBonusPercent = Design_Data.Attack_Buff;
				skillEffect.Duration = Design_Data.Duration;
				skillEffect.TimeToUpdate = Design_Data.Duration * 2;

				((ServerSoldier) battleObject).AddBuff(skillEffect, Race, JobClass, Design_Data.Level);
			}
		}
	}

	/// <summary>
	/// The direct hit needs _EnemyTarget alive and matching all four captured ids. The area pass
	/// then hits the attackable soldiers that pass CheckTargetIntoAreaRange around the landing
	/// point.
	/// </summary>
	private void ShamanAttack(Vector3 droppedPosition, string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
	{
		// Attack Target
		if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead() && _EnemyTarget.GetClientId().Equals(targetClientID) && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
		{
			// A soldier without the attack-down debuff takes zero damage, so the first hit only
			// applies the debuff and later hits deal Damage; pillars always take Damage.
			int mDamage = Damage;
			if (_EnemyTarget is ServerSoldier)
			{
				if (!((ServerSoldier) _EnemyTarget).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
				{
					mDamage = 0;
				}
			}

			// Attack Enemy
			_EnemyTarget.IBattleObjectInjure(mDamage, true, Race, JobClass, ClientID, TeamID, SoldierID);

			// Add Debuff to enemy target
			AddAttackDownEffectToUnit(_EnemyTarget);

			// If Enemy is Pillar, Stop Attack
			if (targetPillarID > -1)
			{
				OnLoseEnemyTargetSendToClient();
			}
		}

		// Check others
		List<ServerKingdom> checkList = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
		for (int i = 0; i < checkList.Count; ++i)
		{
			ServerKingdom sKindom = checkList[i];
			// check controller
			if (sKindom.ClientID.Equals(ClientID))
			{
				continue;
			}

			for (int r = 0; r < sKindom.TeamSoldiers.Count; ++r)
			{
				ServerTeamSoldier sTroop = sKindom.TeamSoldiers[r];
				if (!CheckCanAttackTargetTeam(sTroop))
				{
					continue;
				}

				// Find Target in TeamSoldier
				for (int a = 0; a < sTroop.Soldiers.Count; ++a)
				{
					ServerSoldier target = sTroop.Soldiers[a];
					if (CheckCanAttackTargetSoldier(target, _EnemyTarget))
					{
						if (CheckTargetIntoAreaRange(droppedPosition, target))
						{
							// The same zero-damage rule applies to each area hit, and each hit
							// soldier is also given a new debuff.
							int mDamage = Damage;
							if (target != null)
							{
								if (!target.IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN))
								{
									mDamage = 0;
								}
							}

							// Attack Enemy
							target.Injure(mDamage, true, Race, JobClass, ClientID, TeamID, SoldierID);

							// Add Debuff to enemy target
							AddAttackDownEffectToUnit(target);
						}
					}
				}
			}
		}
	}
}
