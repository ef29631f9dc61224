/*
 * Drives one battle unit on the client: a Spine skeleton whose animation, facing, depth and
 * effects follow a state that outside callers set (stand, marching, find, attack, deploy, death)
 * and that UpdateSoldier advances each tick with the caller's time step. Initialize must run
 * before UpdateSoldier, because it fills the design data, speeds, attack timer, buff list and
 * health bar that the update reads. Attack timing builds up in _TimeToAttack and fires one attack
 * per cycle, held back by _IsAttackOnce until OnServerSoldierDoneAttack or SetOnLoseTarget clears
 * it. Debuffs live in _BuffedList and are shown through a rope, an attack-down icon and a slow
 * particle effect parented under the transform and found again by name. Spine Complete callbacks
 * return finished attacks to standing and end a death by pooling or destroying the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using DG.Tweening;
using Spine.Unity.Examples;

/// <summary>
/// Implements IClientBattleObject so other battle objects can target, injure and query this unit
/// through GetTransform, IBattleObjectIsDead, GetModelCenterPos and the bound getters.
/// </summary>
public class ClientSoldier : PineGameObject, IClientBattleObject {
	public HealthDisplay HealthDisplayPrefabs;
	/// <summary>
	/// Local offset of the health bar under this transform; GetAttackDownIconLocalPosition also
	/// uses its y as the base height for the attack-down icon.
	/// </summary>
	public Vector3 HealethDisplayControllerPosition = new Vector3(0,3,0);
	public HealthDisplay HealthDisplayController { get; protected set; }
	public string ClientID;
	public int KingdomID;
	public int TeamID;
	public int SoldierID;

	public SOLDIER_RACE Race { get; protected set; }
	public SOLDIER_CLASS JobClass { get; protected set; }
	public SOLDIER_STATE State { get; protected set; }
	public Ser_Soldier Design_Data { get; protected set; }
	public SOLDIER_TYPE SoldierType { get; protected set; }
	/// <summary>
	/// Filled by Initialize with one cast per integer entry of the design data's Target_Types.
	/// </summary>
	public SOLDIER_TYPE[] TargetTypes { get; protected set; }
	/// <summary>
	/// Local position handed to the stun rope by GetRopeLocalPosition; the tiny negative z
	/// separates the rope in depth from the soldier.
	/// </summary>
	public Vector3 Debuff_Rope_Position = new Vector3(0,2f,-0.0002f);

	protected SkeletonAnimation _SkeletonAnimation;
	protected int _CurrentHp;
	/// <summary>
	/// Attack cooldown accumulator; an attack fires once it reaches _AttackSpeed. Outside the
	/// attack and deploy states UpdateSoldier refills it but clamps it at _AttackSpeed, and
	/// Initialize starts it full, so a soldier entering attack can strike on its first attack tick.
	/// </summary>
	protected float _TimeToAttack;
    protected ClientTeamSoldier _TeamController;
	protected IClientBattleObject _EnemyTarget;
	protected Vector3 _DirectionToTarget;
	protected Vector3 _Velocity;
	protected Vector3 _TargetPosition;

	protected List<BuffEffect> _BuffedList;
	protected int _Damage;
	protected float _Speed;
	/// <summary>
	/// Movement multiplier from the slow debuff, 1 when none is active; SetPlayAnimation applies it
	/// as the RUN track speed.
	/// </summary>
	protected float _SpeedScale;
	protected float _AttackSpeed;
	/// <summary>
	/// Attack multiplier from the slow debuff, 1 when none is active; it scales both the cooldown
	/// build-up and the attack animation track speed.
	/// </summary>
	protected float _AttackTimeScale;
	protected int _InjureDame;
	protected bool _InjureIsSoldier;
	protected SOLDIER_CLASS _InjureClassSoldier;
	protected bool _IsStunning;
    /// <summary>
    /// Set when an attack fires in the current cycle and blocks further attacks until
    /// OnServerSoldierDoneAttack, SetOnLoseTarget, Reset or a stun refresh with a full cooldown
    /// clears it.
    /// </summary>
    protected bool _IsAttackOnce;
    protected string _TargetClientID;
    protected int _TargetTeamID;
    protected int _TargetSoldierID;
    protected int _TargetPillarID;

    protected AlertObject AlertGameObject;

	protected MeshRenderer _MeshRenderer;
	protected MaterialPropertyBlock _MaterialPropertyBlock;
	protected DruidMagicRope _Rope;
	/// <summary>
	/// Added to the live enemy position in UpdateSoldierFind, so the soldier heads for a point
	/// beside the target rather than its pivot.
	/// </summary>
	protected Vector2 _EnemyOffsetPosition;

	//	water effect
	protected ParticleSystem _WaterFootStepEff;
	/// <summary>
	/// Found by name in CreateWaterFootEffect; stays null when the skeleton has no such bone, in
	/// which case the effect object is deactivated.
	/// </summary>
	protected Bone _WaterFootBone;

	/// <summary>
	/// Runs base.Awake first, then subscribes the Spine End, Complete and Event handlers, starts
	/// the standing loop, gives the renderer the property block that InjureAnimation later edits
	/// for the hit flash, and creates a health bar parented at HealethDisplayControllerPosition.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_SkeletonAnimation = this.GetComponent<SkeletonAnimation>();
		_SkeletonAnimation.state.End += State_End;
		_SkeletonAnimation.state.Complete += State_Complete;
		_SkeletonAnimation.state.Event += State_Event;
		this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
		_MeshRenderer = this.GetComponent<MeshRenderer>();
		_MaterialPropertyBlock = new MaterialPropertyBlock();
		_MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
		HealthDisplayController = UnityEngine.Object.Instantiate(HealthDisplayPrefabs);
		HealthDisplayController.C_Transform.parent = C_Transform;
		HealthDisplayController.C_Transform.localPosition = HealethDisplayControllerPosition;
	}
	/// <summary>
	/// Detaches the End handler and drops the skeleton reference before the base class destroys the
	/// object after the given delay.
	/// </summary>
	public override void DestroyPineGameObject (float delay = 0)
	{
		_SkeletonAnimation.state.End -= State_End;
		_SkeletonAnimation = null;
		base.DestroyPineGameObject(delay);
	}
	protected virtual void UpdateSoldierStand(float updateTime)
	{
	}
	/// <summary>
	/// Turns the soldier only when the team's horizontal direction is nonzero, so a halted team
	/// keeps its last facing; bowmen skip the depth update here as in every other caller of
	/// SetZLayerForSoldier.
	/// </summary>
	protected virtual void UpdateSoldierMarching(float updateTime)
	{
		if(_TeamController.Direction.x != 0)
		{
			C_Transform.FlipFollowClientDirection(_TeamController.Direction.x, GameManagerController.Instance.GetFlipFromWorld());
			if(JobClass != SOLDIER_CLASS.BOW_MAN)
			{
				SetZLayerForSoldier();
			}
		}
	}
	/// <summary>
	/// Moves in the XY plane toward a live target plus _EnemyOffsetPosition, otherwise toward the
	/// stored _TargetPosition. Both points drop z, so z ends at 0 unless SetZLayerForSoldier
	/// recomputes it for non-bowmen.
	/// </summary>
	protected virtual void UpdateSoldierFind(float updateTime)
	{
		Vector3 targetPosition = _TargetPosition;
		targetPosition.z = 0;
		Vector3 soldierPosition = C_Transform.position;
		soldierPosition.z = 0;
		if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead ()) 
		{
			targetPosition = _EnemyTarget.GetTransform ().position;

			targetPosition.x += _EnemyOffsetPosition.x;
			targetPosition.y += _EnemyOffsetPosition.y;
			targetPosition.z = 0;
		}

		if ((targetPosition - soldierPosition).magnitude > 0.01F)
		{
			// The lerp fraction updateTime / (distance / _Speed) is the share of the remaining
			// travel time covered this tick, giving a step of about _Speed * updateTime: distance
			// 2, speed 4, tick 0.1 gives 0.2, so 0.4 units. Vector3.Lerp clamps the fraction at 1,
			// so the step never overshoots. Facing uses the stored _DirectionToTarget, not the
			// live direction.
			C_Transform.position = Vector3.Lerp (soldierPosition, targetPosition, updateTime / ((targetPosition - soldierPosition).magnitude / _Speed));
			C_Transform.FlipFollowClientDirection(_DirectionToTarget.x, GameManagerController.Instance.GetFlipFromWorld());
		}
		else
		{
			// Within 0.01 units the soldier snaps onto the target point.
			C_Transform.position = targetPosition;
		}
		if(JobClass != SOLDIER_CLASS.BOW_MAN)
		{
			SetZLayerForSoldier();
		}
	}
	/// <summary>
	/// Adds scaled time without clamping; when the cooldown is full and no attack has fired this
	/// cycle, it marks the cycle as used, turns toward a target that still has a transform, and
	/// plays an attack. The timer is not reset here; OnServerSoldierDoneAttack or SetOnLoseTarget
	/// start the next cycle.
	/// </summary>
	protected virtual void UpdateSoldierAttack(float updateTime)
	{
		_TimeToAttack += updateTime * _AttackTimeScale;
		if(_TimeToAttack >= _AttackSpeed && !_IsAttackOnce)
		{
			_IsAttackOnce = true;
			if (_EnemyTarget != null && _EnemyTarget.GetTransform () != null) 
			{
				Vector3 direct = _EnemyTarget.GetTransform ().position - C_Transform.position;
				C_Transform.FlipFollowClientDirection (direct.x, GameManagerController.Instance.GetFlipFromWorld ());
			}
			Attack();
		}
	}

	protected virtual void UpdateSoldierDeath(float updateTime)
	{
	}
	/// <summary>
	/// Subclass hook around the attack update; the base only forwards to UpdateSoldierAttack.
	/// </summary>
	protected virtual void HandleUpdateAttack(float updateTime)
	{
			UpdateSoldierAttack(updateTime);
	}

    /// <summary>
    /// Drops the target and returns to FIND with the standing loop, waiting for a new SetTarget or
    /// SetAttackState.
    /// </summary>
    protected virtual void OnLoseEnemyTarget()
	{
		_EnemyTarget = null;
		SetFindState();
	}

    protected virtual void Attack(Action callback = null)
	{
		// Random.Range with int bounds returns 0 to 9, so 5 to 9 pick ATTACK_1 and 0 to 4 pick
		// ATTACK_2, each half the time.
		this.SetPlayAnimation(UnityEngine.Random.Range(0,10) > 4 ? SOLDIER_ANIMATION_NAME.ATTACK_1 : SOLDIER_ANIMATION_NAME.ATTACK_2, false);
	}

    #region SPINE CALLBACK
	protected virtual void State_End(TrackEntry trackEntry)
	{
	}
	/// <summary>
	/// When an attack animation completes, the standing loop resumes only if the design
	/// Attack_Speed is positive. When either death animation completes, DestroySoldier pools or
	/// destroys the object, so the unit vanishes right after dying.
	/// </summary>
	protected virtual void State_Complete(TrackEntry trackEntry)
	{
		if(trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) ||
			trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) ||
			trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
		{
	        if(Design_Data.Attack_Speed > 0 && trackEntry.IsComplete)
	        {
	            SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
	        }
		}
		else if(trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) ||
				trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2))
		{
			if(trackEntry.IsComplete)
			{
				DestroySoldier();
			}
		}
	}
	/// <summary>
	/// The attack sound is tied to the DEAL_DAMAGE event keyed in the animation, so it plays at the
	/// hit frame rather than when Attack starts.
	/// </summary>
	protected virtual void State_Event(TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE)) 
		{
			AudioController.Instance.PlaySoldierAtkSound(Race, JobClass);
		}
	}
	#endregion

    /// <summary>
    /// Order: hit flash, death sound and animation, the optional callback, the rope's die
    /// animation, then the attack-down icon is removed the same way RefreshBuffEffect created it,
    /// through the pool or by Destroy depending on GAME_SETTING.IS_USE_POOLING_SYSTEM.
    /// </summary>
    protected virtual void OnDeath(Action callback = null)
	{
		InjureAnimation();
		SetDeathAnimation ();
		if (callback != null)
		{
			callback();
		}
		//clear rope when death
		if (_Rope != null) 
		{
			_Rope.DieTieAnim ();
		}

		Transform attackDownDebuff = C_Transform.Find (BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME);
		if (attackDownDebuff != null) 
		{
			if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
				PoolingSystemHelper.Instance.ReturnToPool (attackDownDebuff.gameObject);
			} 
			else 
			{
				UnityEngine.Object.Destroy (attackDownDebuff.gameObject);
			}
		}
	}

	protected virtual void SetDeathAnimation()
	{
		AudioController.Instance.PlaySoldierDieSound(Race, JobClass);
		this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH, false);
	}
	/// <summary>
	/// Hit flash through the _FillPhase and _FillColor material properties: blue when GetIsHome is
	/// true for this ClientID, red otherwise; fill phase tweens 0 to 0.5 over 0.2 s, back to 0 over
	/// 0.2 s, then colour resets to white. A nonzero fill phase means a flash is running, so hits
	/// during it are ignored instead of restarting it.
	/// </summary>
	protected virtual void InjureAnimation()
	{
		int FillAmount = Shader.PropertyToID("_FillPhase");
		int FillColor = Shader.PropertyToID("_FillColor");
		if (_MaterialPropertyBlock.GetFloat(FillAmount) != 0)
		{
			return;
		}
		else
		{
			Color color = Color.red;
			if(GameManagerController.Instance.GetIsHome(ClientID))
			{
				color = Color.blue;
			}
			float animTime = 0.4f;
			float fillPhaseValue = 0;
			float desFillPhaseValue = 0.5f;

			_MaterialPropertyBlock.SetColor(FillColor, color);
			// Each change is pushed with SetPropertyBlock again, because edits to the block reach
			// the renderer only when it is set.
			_MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
			DOTween.To(()=> fillPhaseValue, (value) =>
			{
					_MaterialPropertyBlock.SetFloat(FillAmount, value);
					_MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
			}, desFillPhaseValue, animTime/2).SetAutoKill(true).SetEase(Ease.Linear)
				.OnComplete(() => 
					DOTween.To(()=> desFillPhaseValue, (value) =>
					{
						_MaterialPropertyBlock.SetFloat(FillAmount, value);
						_MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
					}, 0, animTime/2).SetAutoKill(true).SetEase(Ease.Linear)
					.OnComplete(() =>
						{
							_MaterialPropertyBlock.SetColor(FillColor, Color.white);
							_MaterialPropertyBlock.SetFloat(FillAmount, 0);
							_MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
						}
						)
				);
		}
	}

    protected virtual void ShowUpgradeEffect()
	{
		CreateLevelUpEffect(new Vector3(0.25f, 0.25f, 1), Vector3.zero);
	}

    /// <summary>
    /// Loads the LevelUpEffect prefab from Resources, parents it at the given scale and local x/y
    /// with z -0.001, and hides it with alpha 0 until the coroutine reveals it.
    /// </summary>
    protected virtual void CreateLevelUpEffect(Vector3 scale, Vector3 position)
	{
		SkeletonAnimation skeletonAnimation = UnityEngine.Object.Instantiate(Resources.Load<SkeletonAnimation>("Prefabs/Effects/Spines/LevelUpEffect"));
		skeletonAnimation.transform.position = Vector3.zero;
		skeletonAnimation.transform.parent = C_Transform;
		skeletonAnimation.transform.localScale = scale;
		skeletonAnimation.transform.localPosition = new Vector3(position.x, position.y, -0.001f);
		skeletonAnimation.skeleton.a = 0;
		StartCoroutine(DelayCreateLevelUpEffect(skeletonAnimation));
	}

	/// <summary>
	/// Center point other objects aim at through GetModelCenterPos: the world position raised by
	/// the design BoundRange.
	/// </summary>
	protected virtual Vector3 GetAttackModelCenterPos()
	{
		Vector3 position = C_Transform.position;
		position.y += Design_Data.BoundRange;
		return position;
	}

    /// <summary>
    /// The pooled prefab name ends in "_RED" when GetIsHome is true and "_BLUE" otherwise, while
    /// the Resources path uses a "Red" or "Blue" folder. The rope starts at alpha 0 and is bound to
    /// this soldier; RefreshBuffEffect then plays its tie animation.
    /// </summary>
    protected virtual void CreateStunRope()
	{
		if (GAME_SETTING.IS_USE_POOLING_SYSTEM) {
			string pohld_color = GameManagerController.Instance.GetIsHome (ClientID) ? "_RED" : "_BLUE";
			_Rope = PoolingSystemHelper.Instance.GetGameObjectFromPool ("DruidMagicRope" + pohld_color).
				GetComponent<DruidMagicRope> ();
		} 
		else 
		{
			string pohld_color = GameManagerController.Instance.GetIsHome (ClientID) ? "Red" : "Blue";
			_Rope = UnityEngine.Object.Instantiate(Resources.Load<DruidMagicRope>
				("Prefabs/Miscs/"+pohld_color+"/DruidMagicRope"));
		}

		_Rope.GetSkeletonAnimation ().skeleton.a = 0;
		Vector3 ropePosition = GetRopeLocalPosition ();

		_Rope.Initialize (ropePosition, JobClass, this);
	}

    protected virtual Vector3 GetRopeLocalPosition()
	{
		Vector3 position = Debuff_Rope_Position;
		return position;
	}

    /// <summary>
    /// Places the attack-down icon 0.25 above the health bar height, with x and z at zero.
    /// </summary>
    protected virtual Vector3 GetAttackDownIconLocalPosition()
	{
		Vector3 position = PineUtil.VECTOR_3_ZERO;

		position.y = HealethDisplayControllerPosition.y + 0.25f;
		return position;
	}

    /// <summary>
    /// Puts the slow effect at the first bone named body or main_body, multiplying its WorldX and
    /// WorldY by the soldier's local scale; with no such bone it stays at the origin. z is -0.01 to
    /// separate it in depth. Classes outside the six listed keep three quarters of full size.
    /// </summary>
    protected virtual void SetSlowDownEffectLocalPositionAndScale(Transform effect)
	{
		string defaultBoneName = "body";
		string siegeMachineBoneName = "main_body";
		Vector3 scale = PineUtil.VECTOR_3_ONE;
		Vector3 position = PineUtil.VECTOR_3_ZERO;
		position.z = -0.01F;
		Bone[] arrBone = _SkeletonAnimation.Skeleton.Bones.Items;
		for(int i = 0, iCount = arrBone.Length; i < iCount; i++)
		{
			if(arrBone[i].data.name.Equals(defaultBoneName) || 
				arrBone[i].data.name.Equals(siegeMachineBoneName))
			{
				position.x = arrBone[i].WorldX * C_Transform.localScale.x;
				position.y = arrBone[i].WorldY * C_Transform.localScale.y;
				break;
			}
		}
		bool isConditionOther = JobClass != SOLDIER_CLASS.BOMB_SHIP &&
			JobClass != SOLDIER_CLASS.DRAGON &&
			JobClass != SOLDIER_CLASS.BEAST &&
			JobClass != SOLDIER_CLASS.GIANT &&
			JobClass != SOLDIER_CLASS.ANGEL &&
			JobClass != SOLDIER_CLASS.BALLOON;
		if(isConditionOther)
		{
			scale *= 0.75f;
		}
		effect.localPosition = position;
		effect.localScale = scale;
	}

	protected virtual void InitializeHealthDisplay()
    {
		HealthDisplayController.Initialize(ClientID, TeamID, SoldierID, C_Transform);
	}

    /// <summary>
    /// Sends the health fraction to the bar; multiplying by 1f forces float division, so 30 of 120
    /// gives 0.25 instead of integer 0.
    /// </summary>
    protected virtual void UpdateHealthCoreByTween(int currentHP, int maxHP, bool isDisplay)
    {
		HealthDisplayController.UpdateHealthCoreByTween (currentHP * 1f / maxHP, isDisplay);
	}

    /// <summary>
    /// Waits 0.0165 s before showing the effect, plays "light_castle" once, and destroys the effect
    /// object 3 s later.
    /// </summary>
    IEnumerator DelayCreateLevelUpEffect(SkeletonAnimation ske) {
        yield return new WaitForSeconds(0.0165f);
        ske.skeleton.a = 1;
        ske.state.SetAnimation(0, "light_castle", false);
        yield return new WaitForSeconds(3);
        UnityEngine.Object.Destroy(ske.gameObject);
    }

	/// <summary>
	/// Derives depth from height so units lower on the field sort apart from higher ones: y -5
	/// gives z 0, y 5 gives z 1.
	/// </summary>
	public virtual void SetZLayerForSoldier()
	{
		float layer = (5F + C_Transform.position.y) / 10F;
		C_Transform.SetPositionZ(layer);
	}

	#region I_CLIENT_BATTLE_OBJECT
	public virtual int GetCurrentHp()
	{
		return _CurrentHp;
	}
	/// <summary>
	/// Reports the skill to achievements; subclasses add the skill itself.
	/// </summary>
	public virtual void StartSkill(Vector3 position)
	{
		AchievementManagerController.Instance.ReportUnitShowSkill (new CharacterSoldierKind (Race, JobClass));
    }
	public virtual void EndSkill(Vector3 position)
	{
	}
	/// <summary>
	/// Buff values come from the design data of the casting unit's race, class and level, not from
	/// this soldier. Each call appends a new entry, so repeated casts of one type stack as separate
	/// entries. TimeToUpdate is set to twice the duration. RefreshBuffEffect is skipped when
	/// Buff_Type is still NONE.
	/// </summary>
	public virtual void StartBuffEffect(BUFF_EFFECT_TYPE type, SOLDIER_RACE raceShowBuff, SOLDIER_CLASS classShowBuff, int level)
	{
		Ser_Soldier design = DesignHelper.GetDesignSoldierData(raceShowBuff, classShowBuff, level);
		BuffEffect newBuff = new BuffEffect();

		if(type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING)
		{
			newBuff.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_STUNNING;
			newBuff.Duration = design.StunTime;
			newBuff.TimeToUpdate = design.StunTime * 2;

			_BuffedList.Add(newBuff);

			AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_ROOT_DRUID);
		}
		else if(type == BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN)
		{
			newBuff.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN;
			newBuff.AttackBonusPercent = design.Attack_Buff;
			newBuff.Duration = design.Duration;
			newBuff.TimeToUpdate = design.Duration * 2;
			_BuffedList.Add(newBuff);
		}
		else if(type == BUFF_EFFECT_TYPE.DEBUFF_SLOW)
		{			
			newBuff.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_SLOW;
			newBuff.AttackSpeedBonusPercent = design.Attack_Speed_Buff;
			newBuff.SpeedBonusPercent = design.Speed_Buff;
			newBuff.Duration = design.Duration;
			newBuff.TimeToUpdate = design.Duration * 2;
			_BuffedList.Add(newBuff);
		}
		if(newBuff.Buff_Type != BUFF_EFFECT_TYPE.NONE)
		{
			RefreshBuffEffect(newBuff);
		}
	}
	/// <summary>
	/// Applies a buff's visible and gameplay effect; it is called for new buffs and again for every
	/// stored buff by UpdateBuffToState, so each branch checks for an existing rope or effect child
	/// before creating one.
	/// </summary>
	public virtual void RefreshBuffEffect(BuffEffect buff)
	{
		if(buff.Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING)
		{
			_IsStunning = true;
			this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
			// The == null checks use Unity's overloaded equality, so a rope whose object was
			// destroyed is treated as missing and recreated.
			if (_Rope == null || (_Rope != null && _Rope.gameObject == null)) 
			{
				CreateStunRope ();
				_Rope.ShowTieAnim ();
			} 
			else
			{
				_Rope.ShowCheckTieAnim ();
			}
			// With a full cooldown the attack is re-armed, so the soldier can strike once the stun
			// ends instead of staying blocked by a used cycle.
			if(_TimeToAttack >= _AttackSpeed)
			{
				_IsAttackOnce = false;
				_TimeToAttack = _AttackSpeed;
			}	
		}
		else if(buff.Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN)
		{
			Transform effect = C_Transform.Find (BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME);
			if (effect == null) 
            {
                SkeletonAnimation ske = null;
				if(GAME_SETTING.IS_USE_POOLING_SYSTEM)
				{
					ske = PoolingSystemHelper.Instance.GetGameObjectFromPool 
						(BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME).
						GetComponent<SkeletonAnimation>();
				}
				else
				{
                    ske = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(
                        "Prefabs/Effects/Spines/" + BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME)).GetComponent<SkeletonAnimation>();
				}
                // The icon is renamed to the lookup name because RemoveBuffEffect, Reset and
                // OnDeath find it under the transform by that name.
                ske.name = BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME;
					ske.transform.parent = C_Transform;
				Vector3 localPosition = GetAttackDownIconLocalPosition();
				ske.transform.localPosition = localPosition;
				ske.state.SetAnimation(0, "animation", true);
			}
        }
        else if (buff.Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_SLOW)
        {
            // A percent of -30 gives a scale of 0.7, so _Speed becomes 70% of the design speed;
            // the attack scale is computed the same way from AttackSpeedBonusPercent.
            float speedScale = 1F + (buff.SpeedBonusPercent / 100F);
			_SpeedScale = speedScale;
            _Speed = Design_Data.Speed * speedScale;
            _AttackTimeScale = 1F + (buff.AttackSpeedBonusPercent / 100F);
            // The running track is rescaled at once so a slow applied mid-run or mid-attack takes
            // effect without waiting for the next SetPlayAnimation.
            TrackEntry currentTrack = _SkeletonAnimation.state.GetCurrent(0);
            if (currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.RUN))
            {
                currentTrack.timeScale = _SpeedScale;
            }
            else if (currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) ||
            currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) ||
            currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
            {
                currentTrack.timeScale = _AttackTimeScale;
            }

            Transform effect = C_Transform.Find (BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME);
            if (effect == null)
            {
                ParticleSystem ps = null;
                if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
                {
                    ps = PoolingSystemHelper.Instance.GetGameObjectFromPool(
                        BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME).
                        GetComponentInChildren<ParticleSystem>();
                }
                else
                {
                    ps = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(
                        "Prefabs/Effects/" + BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME)).GetComponentInChildren<ParticleSystem>();
                }
                // The particle system sits on a child of the prefab root, so the root is renamed
                // and parented, keeping the Find lookup and placement on the whole effect.
                ps.transform.parent.name = BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME;
                ps.transform.parent.transform.parent = C_Transform;
                SetSlowDownEffectLocalPositionAndScale(ps.transform.parent);
                ps.Play(true);
            }
        }
	}
	/// <summary>
	/// Removes only the first stored entry of the type, yet clears the visuals and scales for that
	/// type even if other entries of it remain.
	/// </summary>
	public virtual void RemoveBuffEffect(BUFF_EFFECT_TYPE type)
	{
		for(int i = 0, iCount = _BuffedList.Count; i < iCount; i++)
		{
			if(_BuffedList[i].Buff_Type == type)
			{
				_BuffedList.RemoveAt(i);
				break;
			}
		}

		if(type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING)
		{
			_IsStunning = false;
			if (_Rope != null) 
			{
				// The rope plays its die animation but _Rope stays set, so the next stun reuses it
				// through ShowCheckTieAnim.
				_Rope.DieTieAnim ();
			}
		}
		else if(type == BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN)
		{
			Transform trans = C_Transform.Find (BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME);
			if (trans != null) 
			{
				if(GAME_SETTING.IS_USE_POOLING_SYSTEM)
				{
					PoolingSystemHelper.Instance.ReturnToPool(trans.gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(trans.gameObject);
				}
			}
		}
        else if (type == BUFF_EFFECT_TYPE.DEBUFF_SLOW)
        {
			// Restores both scales to 1 and the design speed, then resets the current track's
			// speed to match.
			_SpeedScale = 1;
            _AttackTimeScale = 1;
            _Speed = Design_Data.Speed;
            TrackEntry currentTrack = _SkeletonAnimation.state.GetCurrent(0);
            if (currentTrack != null && currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.RUN))
            {
                currentTrack.timeScale = _SpeedScale;
            }
            else if (currentTrack != null && (currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) ||
            currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) ||
            currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3)))
            {
                currentTrack.timeScale = _AttackTimeScale;
            }

            Transform trans = C_Transform.Find(BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME);
            if (trans != null)
            {
                // Particles on the child are stopped before the root is pooled or destroyed.
                trans.GetComponentInChildren<ParticleSystem>().Stop(true);
                if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
                {
                    PoolingSystemHelper.Instance.ReturnToPool(trans.gameObject);
                }
                else
                {
                    UnityEngine.Object.Destroy(trans.gameObject);
                }
            }
        }
	}
	/// <summary>
	/// Re-applies every stored buff in list order, for example after state or animation changes
	/// that would hide them.
	/// </summary>
	public virtual void UpdateBuffToState()
	{
		for(int i = 0, iCount = _BuffedList.Count; i < iCount; i++)
		{
			RefreshBuffEffect(_BuffedList[i]);
		}
	}
	public bool IsHaveBuff(BUFF_EFFECT_TYPE buffType)
    {
		bool isHave = false;
        for (int i = 0; i < _BuffedList.Count; i++)
        {
			if (_BuffedList[i].Buff_Type == buffType)
            {
				isHave = true;
                break;
            }
		}
		return isHave;
	}

	/// <summary>
	/// Prepares a fresh or pooled soldier: the buff list is emptied and trimmed, the local position
	/// comes from the data, and facing is 1 for the home client and -1 otherwise. State from the
	/// data is replaced by STAND, and the cooldown starts full so the first attack need not wait.
	/// </summary>
	public virtual void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
	{
        _TeamController = teamController;
		gameObject.layer = layer;
		ClientID = soldierData.ClientID;
		KingdomID = soldierData.KingdomID;
		TeamID = soldierData.TeamID;
		SoldierID = soldierData.SoldierID;
		JobClass = (SOLDIER_CLASS)soldierData.JobClass;
		State = (SOLDIER_STATE)soldierData.State;
		Design_Data = soldierData;
		if(_BuffedList == null)
		{
			_BuffedList = new List<BuffEffect>();
		}
		else
		{
			_BuffedList.Clear();
			_BuffedList.Capacity = 0;
		}

		C_Transform.localPosition = new Vector3(soldierData.PositionX, soldierData.PositionY, soldierData.PositionZ);
		int direct = GameManagerController.Instance.GetIsHome(ClientID) ? 1 : -1;
		C_Transform.FlipFollowClientDirection(direct, GameManagerController.Instance.GetFlipFromWorld());

		_Damage = soldierData.MinDamage;
		_AttackSpeed = soldierData.Attack_Speed;
		_Speed = soldierData.Speed;
		_AttackTimeScale = 1;
		_SpeedScale = 1;
		_CurrentHp = Design_Data.Hp;
		_TimeToAttack = _AttackSpeed;
		_EnemyTarget = null;
		State = SOLDIER_STATE.STAND;
		SoldierType = (SOLDIER_TYPE)soldierData.SoldierType;
		TargetTypes = new SOLDIER_TYPE[soldierData.Target_Types.Length];
        for (int i = 0; i < TargetTypes.Length; i++)
        {
			TargetTypes[i] = (SOLDIER_TYPE)soldierData.Target_Types[i];
        }

		_IsStunning = false;
		
		// Runs after the IDs are set because the health bar is initialized with them.
		InitializeHealthDisplay();

		this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
		_TargetPosition = C_Transform.position;

		// The water effect is created once per object and kept across pooled reuse; this call only
		// rescales and clears it.
		InitWaterFootWffect ();
	}

	public virtual void SetTeamID(int teamID)
	{
		this.TeamID = teamID;
	}

	/// <summary>
	/// Per-tick entry point. Outside attack and deploy, and when not stunned, the cooldown refills
	/// up to _AttackSpeed: speed 1.5, timer 1.4, tick 0.2 gives 1.6, clamped to 1.5. A stun freezes
	/// the FIND and ATTACK handlers and the refill, but stand, marching and death updates still
	/// run.
	/// </summary>
	public virtual void UpdateSoldier(float updateTime)
	{
		if(!_IsStunning && 
           State != SOLDIER_STATE.ATTACK && 
           State != SOLDIER_STATE.DEPLOY)
		{
			_TimeToAttack = _TimeToAttack + updateTime*_AttackTimeScale>_AttackSpeed ? _AttackSpeed : _TimeToAttack + updateTime*_AttackTimeScale;
		}
		switch (State)
		{
			case SOLDIER_STATE.STAND:
				UpdateSoldierStand(updateTime);
				break;
			case SOLDIER_STATE.MARCHING:
				UpdateSoldierMarching(updateTime);
				break;
			case SOLDIER_STATE.FIND:
				if (!_IsStunning) {
					UpdateSoldierFind (updateTime);
				}
				break;
			case SOLDIER_STATE.ATTACK:
				if (!_IsStunning) {
					HandleUpdateAttack (updateTime);
				}
				break;
			case SOLDIER_STATE.DEATH:
				UpdateSoldierDeath(updateTime);
				break;
			default:
				break;
		}
		// The health bar, the rope while stunned, and the water footsteps update every tick
		// whatever the state.
		HealthDisplayController.UpdateHealthDisplay(updateTime);

		if (_Rope != null && _IsStunning) 
		{
			_Rope.UpdateMagicRope (updateTime);
		}

		//update water foot
		UpdateWaterStepFoot();
	}

    /// <summary>
    /// Returns the rope and attack-down icon through the pool, clears the team, resets the skeleton
    /// pose, health bar and scale, moves the object 1000 units up, clears attack and stun flags,
    /// and empties track 0 with no mix time.
    /// </summary>
    public virtual void Reset()
    {
		if (_Rope != null) 
		{
			PoolingSystemHelper.Instance.ReturnToPool (_Rope.gameObject);
			_Rope = null;
		}
        Transform attackDownDebuff = C_Transform.Find(BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME);
        if (attackDownDebuff != null)
        {
            PoolingSystemHelper.Instance.ReturnToPool(attackDownDebuff.gameObject);
        }
        _TeamController = null;
		_SkeletonAnimation.Skeleton.SetToSetupPose();
		HealthDisplayController.Reset();
		C_Transform.localScale = Vector3.one;
		C_Transform.position = Vector3.up * 1000;
		_IsAttackOnce = false;
		_IsStunning = false;
		_SkeletonAnimation.state.SetEmptyAnimation(0, 0);
	}

	/// <summary>
	/// The flash always plays; the health tween is skipped once dead because SetDeathState has
	/// already shown zero.
	/// </summary>
	public virtual void Injure()
    {
		InjureAnimation();
		if(State != SOLDIER_STATE.DEATH)
		{
			this.UpdateHealthCoreByTween(_CurrentHp, Design_Data.Hp, true);
		}
	}
	public virtual void SettleDown()
	{
		State = SOLDIER_STATE.STAND;
	}
	public virtual SkeletonAnimation GetSpineSkeleton()
	{
		return _SkeletonAnimation;
	}
	/// <summary>
	/// Writes the live ID, class, state and world position onto the design data object and returns
	/// it; Initialize later reads those coordinates as a local position.
	/// </summary>
	public virtual Ser_Soldier ExportData()
	{
		Ser_Soldier input = new Ser_Soldier();
		input = Design_Data;
		input.ClientID = ClientID;
		input.KingdomID = KingdomID;
		input.TeamID = TeamID;
		input.SoldierID = SoldierID;
		input.JobClass = (int)JobClass;
		input.State = (int)State;
		input.PositionX = C_Transform.position.x;
		input.PositionY = C_Transform.position.y;
		input.PositionZ = C_Transform.position.z;
		input.BoundOffsetX = Design_Data.BoundOffsetX;
        input.BoundOffsetY = Design_Data.BoundOffsetY;
        input.BoundRange = Design_Data.BoundRange;
		return input;
	}
    /// <summary>
    /// Enters FIND and stores the direction once from the current position; UpdateSoldierFind keeps
    /// using it for facing. RUN starts unless already running or the direction is zero.
    /// </summary>
    public virtual void SetTarget(Vector3 targetPosition, Vector2 offsetTargetPosition, 
                                  IClientBattleObject target,
                                  string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
	{
		State = SOLDIER_STATE.FIND;
		_DirectionToTarget = (targetPosition - C_Transform.position).normalized;
		_TargetPosition = targetPosition;
		_EnemyTarget = target;
		_EnemyOffsetPosition = offsetTargetPosition;
		C_Transform.FlipFollowClientDirection(_DirectionToTarget.x, GameManagerController.Instance.GetFlipFromWorld());
		if (_DirectionToTarget.magnitude > 0 && !CheckIsPlayingAnimation(SOLDIER_ANIMATION_NAME.RUN)) 
		{
			SetPlayAnimation(SOLDIER_ANIMATION_NAME.RUN, true);
		}
	}
	public virtual void SetDeployState()
	{
		State = SOLDIER_STATE.DEPLOY;
	}
	/// <summary>
	/// Makes the skeleton fully visible, since pooled or newly spawned units may still have alpha
	/// below 1.
	/// </summary>
	public virtual void SetMarchingState()
	{
		
		if(_SkeletonAnimation.skeleton.a<1)
		{
			_SkeletonAnimation.skeleton.a = 1;
		}
		if(Math.Abs(C_Transform.localScale.x) != 1)
		{
			Vector3 scale = Vector3.one;
			scale.x *= Math.Abs(C_Transform.localScale.x)/C_Transform.localScale.x;
		}
		State = SOLDIER_STATE.MARCHING;
	}
	public virtual void SetFindState()
	{
		if(_SkeletonAnimation.skeleton.a<1)
		{
			_SkeletonAnimation.skeleton.a = 1;
		}	
		State = SOLDIER_STATE.FIND;
		this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);

	}
    /// <summary>
    /// Stops movement and faces the target, which must not be null because it is dereferenced here.
    /// When more than 0.05 units away, it tweens over 0.05 s to the given position, keeping its
    /// current z. A running animation becomes standing; the attack itself comes from the cooldown
    /// in UpdateSoldierAttack.
    /// </summary>
    public virtual void SetAttackState(IClientBattleObject target, Vector3 soldierPosition)
	{
		_EnemyTarget = target;
		State = SOLDIER_STATE.ATTACK;
		_DirectionToTarget = Vector3.zero;
		Vector3 direct = _EnemyTarget.GetTransform().position - C_Transform.position;
		C_Transform.FlipFollowClientDirection(direct.x, GameManagerController.Instance.GetFlipFromWorld());
		if(JobClass != SOLDIER_CLASS.BOW_MAN)
		{
			SetZLayerForSoldier();
		}

		Vector3 target_pos = new Vector3(soldierPosition.x, soldierPosition.y, C_Transform.position.z);

		if((soldierPosition - C_Transform.position).magnitude > 0.05f)
		{
			C_Transform.DOMove(target_pos, 0.05f).SetAutoKill(true).SetEase(Ease.Linear);
		}

		if(CheckIsPlayingAnimation(SOLDIER_ANIMATION_NAME.RUN))
		{
			this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
		}
	}
	/// <summary>
	/// Health is taken from the supplied currentHp, not computed from power. For soldiers where
	/// GetIsHome is false, the hit is reported to achievements with the enemy kingdom level, and a
	/// kill is also reported when health reaches 0.
	/// </summary>
	public virtual void SetAttackInjure(int power, bool isSoldier, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, int currentHp, int maxHp)
	{
		_CurrentHp = currentHp;
		_InjureDame = power;
		_InjureIsSoldier = isSoldier;
		_InjureClassSoldier = classSoldier;
		IBattleObjectInjure(power);

		if (GameManagerController.Instance.GetIsHome (ClientID) == false) {
			CharacterSoldierKind fromKind = new CharacterSoldierKind (raceSoldier, classSoldier);
			CharacterSoldierKind toKind = new CharacterSoldierKind (Race, JobClass);
			AchievementManagerController.Instance.ReportUnitAttackSuccessful (fromKind, toKind, false, false, power, GameManagerController.Instance.Client_GC.EnemyKingdom.Level);
			if (_CurrentHp == 0) {
				AchievementManagerController.Instance.ReportUnitKillEnemy (fromKind, toKind, false, false);
			}
		}
	}

	/// <summary>
	/// Marks the soldier dead and empties the bar; the death animation comes separately from
	/// OnDeath via PlayOnDeathAnim.
	/// </summary>
	public virtual void SetDeathState()
	{
		State = SOLDIER_STATE.DEATH;

		this.UpdateHealthCoreByTween(0, Design_Data.Hp, true);
	}

    /// <summary>
    /// Starts a new cooldown from zero and re-arms the attack, so after losing a target the soldier
    /// waits a full cycle once it attacks again.
    /// </summary>
    public virtual void SetOnLoseTarget()
    {
		_TimeToAttack = 0f;
		_IsAttackOnce = false;
        _EnemyTarget = null;
    }

	/// <summary>
	/// Network state and health are applied directly; position is applied only in ATTACK, with
	/// SetZLayerForSoldier then recomputing depth.
	/// </summary>
	public virtual void ImportNetworkData(SoldierJSONData data)
	{
        State = (SOLDIER_STATE)data.State;
		_CurrentHp = data.CurrentHP;
		if(State == SOLDIER_STATE.ATTACK)
		{
			// Network coordinates are in hundredths and multiplied by the world flip: PositionX
			// 250 with flip x -1 gives -2.5.
			float positionX = (data.PositionX / 100F) * GameManagerController.Instance.GetFlipFromWorld().x;
			float positionY = (data.PositionY / 100F) * GameManagerController.Instance.GetFlipFromWorld().y;
			float positionZ = (data.PositionZ / 100F) * GameManagerController.Instance.GetFlipFromWorld().z;
			C_Transform.position = new Vector3(positionX, positionY, positionZ);
        }
        SetZLayerForSoldier();
	// Direction uses the same hundredths and flip, then is normalized.
	float directionX = (data.DirectionX / 100F) * GameManagerController.Instance.GetFlipFromWorld().x;
		float directionY = (data.DirectionY / 100F) * GameManagerController.Instance.GetFlipFromWorld().y;
		float directionZ = (data.DirectionZ / 100F) * GameManagerController.Instance.GetFlipFromWorld().z;
		_DirectionToTarget = new Vector3(directionX, directionY, directionZ);
		_DirectionToTarget.Normalize();
		data.EnemyTargetClientID = string.Empty;
		data.EnemyTargetPillarID = -1;
		data.EnemyTargetTeamID = -1;
		data.EnemyTargetSoldierID = -1;
		if(!data.EnemyTargetClientID.Equals(string.Empty))
		{
			ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(data.EnemyTargetClientID);
			if(data.EnemyTargetPillarID > (-1))
			{
				_EnemyTarget = kingdom.Pillars[data.EnemyTargetPillarID];
			}
			else
			{
				_EnemyTarget = kingdom.Army[data.EnemyTargetTeamID].Soldiers[data.EnemyTargetSoldierID];
			}
			_DirectionToTarget = (_EnemyTarget.GetTransform().position - C_Transform.position).normalized;
		}
	}
	/// <summary>
	/// Sets the whole animation state's time scale, so unpausing puts it at exactly 1.
	/// </summary>
	public virtual void SetPauseAnimation(bool isPause)
	{
		_SkeletonAnimation.state.TimeScale = isPause ? 0 : 1;
	}
	/// <summary>
	/// Re-requesting RUN while it plays does nothing, keeping the loop phase. Once VICTORY plays,
	/// every later request is ignored, including Lose's death. In tutorial mode the new track keeps
	/// default speed; otherwise attack tracks use _AttackTimeScale and RUN uses _SpeedScale.
	/// </summary>
	public virtual void SetPlayAnimation(string name, bool isLoop = false)
	{
		var currentTrack = _SkeletonAnimation.state.GetCurrent(0);
		if(name.Equals(SOLDIER_ANIMATION_NAME.RUN) && 
            currentTrack != null && 
            currentTrack.animation.name.Equals(SOLDIER_ANIMATION_NAME.RUN))
		{
			return;
		}

		if (currentTrack != null && currentTrack.animation.name.Equals (SOLDIER_ANIMATION_NAME.VICTORY))
		{
			return;
		}

		var track = _SkeletonAnimation.state.SetAnimation(0, name, isLoop);
        if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) 
        {
            return;
        }
		if(name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) ||
			name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) ||
			name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
		{
			track.TimeScale = _AttackTimeScale;
		}
		else if(name.Equals(SOLDIER_ANIMATION_NAME.RUN))
		{
			track.TimeScale = _SpeedScale;
		}
	}

	/// <summary>
	/// Checks only track 0, the track every SetPlayAnimation call uses.
	/// </summary>
	public virtual bool CheckIsPlayingAnimation(string playingAnimation)
	{
		bool isPlaying = false;

		if (_SkeletonAnimation.state != null && 
			_SkeletonAnimation.state.GetCurrent (0) != null && 
			_SkeletonAnimation.state.GetCurrent (0).animation.name.Equals (playingAnimation)) 
		{
			isPlaying = true;
		}

		return isPlaying;
	}

	public virtual void Victory()
	{
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.VICTORY, true);
		}

	public virtual void Lose()
	{
		SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH, false);
	}

	public virtual void PlayOnDeathAnim(bool isDestroy)
	{
		OnDeath (null);
	}

	/// <summary>
	/// Health comes from the caller; the healing effect is instantiated, not pooled, and placed at
	/// 0.1 on local z.
	/// </summary>
	public virtual void BuffHp(int currentHp, BuffHpController healingEffPrefab)
	{
		_CurrentHp = currentHp;
		this.UpdateHealthCoreByTween(_CurrentHp, Design_Data.Hp, true);

		BuffHpController healing = UnityEngine.Object.Instantiate(healingEffPrefab);
		healing.name = BuffHpController.HEALING_PREFAB_NAME;
		healing.transform.parent = C_Transform;
		healing.transform.localPosition = Vector3.forward * 0.1F;
		healing.PlayHealingEffect();
	}

	/// <summary>
	/// Keeps the same health fraction: 60 of 100 upgraded to 150 maximum gives 90, rounded to the
	/// nearest integer. Design_Data is replaced last because the old maximum is read first.
	/// </summary>
	public virtual void Upgrade(Ser_Soldier upgradeData)
	{
		this.ShowUpgradeEffect();
		_Damage = upgradeData.MinDamage;
		_AttackSpeed = upgradeData.Attack_Speed;
		_Speed = upgradeData.Speed;
		float curentHp_float = Design_Data.Hp;
		float desHp_float = upgradeData.Hp;
		float percent = ((_CurrentHp * 1.0F) / curentHp_float) * desHp_float;
		_CurrentHp = Mathf.RoundToInt(percent);
		Design_Data = upgradeData;
	}

	/// <summary>
	/// The normalized direction's x is multiplied by the world scale x, and the target's current
	/// position becomes the fallback goal for UpdateSoldierFind.
	/// </summary>
	public virtual void ChangeTarget(ClientSoldier newTarget)
	{
		this._EnemyTarget = newTarget;
		Vector3 position = _EnemyTarget.GetTransform().position;
		_DirectionToTarget = (position - C_Transform.position).normalized;
		_DirectionToTarget.x *= GameManagerController.Instance.Client_GC.WorldScale.x;
		_TargetPosition = position;
	}

    public virtual void SetAlertGameObject(AlertObject ao)
    {
        AlertGameObject = ao;
    }

    public virtual AlertObject GetAlertGameObject()
    {
        return AlertGameObject;
    }

    public virtual void SetPositionAndVelocity(Vector3 position, Vector3 velocity)
    {
        C_Transform.position = position;
        _Velocity = velocity;
		if(JobClass != SOLDIER_CLASS.BOW_MAN)
		{
			SetZLayerForSoldier();
		}
    }

	/// <summary>
	/// Hides the skeleton at once, then either resets and returns to the pool or destroys after
	/// 0.05 s, depending on GAME_SETTING.IS_USE_POOLING_SYSTEM.
	/// </summary>
	public virtual void DestroySoldier()
	{
		_SkeletonAnimation.skeleton.a = 0;
		if(this != null)
		{
			if (GAME_SETTING.IS_USE_POOLING_SYSTEM) 
			{
				Reset ();
				PoolingSystemHelper.Instance.ReturnToPool (gameObject);
			} 
			else 
			{
				DestroyPineGameObject (0.05f);
			}
		}

	}

    /// <summary>
    /// Server confirmation ends the attack cycle: the cooldown restarts from zero and the next
    /// attack is allowed.
    /// </summary>
    public virtual void OnServerSoldierDoneAttack()
    {
        _IsAttackOnce = false;
        _TimeToAttack = 0;
    }

    public virtual Bounds GetMeshRendererBound()
    {
        return _MeshRenderer.bounds;
    }

	/// <summary>
	/// Subclass hook; the base soldier never asks the team to stop marching.
	/// </summary>
	public virtual bool IsInStateNeedStopMarching()
	{
		return false;
	}

    public float GetSpeed() 
    {
		return _Speed;
    }
	#endregion

	#region I_BATTLE_OBJECT
	/// <summary>
	/// Only plays the hit feedback; health must already be set by the caller, as SetAttackInjure
	/// does before calling it.
	/// </summary>
	public void IBattleObjectInjure(int power)
	{
		Injure ();
	}
	public bool IBattleObjectIsDead()
	{
		return State == SOLDIER_STATE.DEATH;
	}
	public Transform GetTransform()
	{
		return C_Transform;
	}
	public Vector3 GetModelCenterPos()
	{
		return GetAttackModelCenterPos ();
	}
    public Vector3 GetBoundOffset()
    {
        return new Vector3(Design_Data.BoundOffsetX, Design_Data.BoundOffsetY, 0);
    }
    public float GetBoundRange()
    {
        return Design_Data.BoundRange;
    }
	#endregion

	/// <summary>
	/// Handlers are removed first and re-added after Initialize(true), which rebuilds the skeleton
	/// and its animation state, so they end up subscribed once on the new state.
	/// </summary>
	public virtual void ChangeSkin(SkeletonDataAsset skeletonDataAsset, Material skeMaterial)
	{
		_SkeletonAnimation.state.End -= State_End;
		_SkeletonAnimation.state.Complete -= State_Complete;
		_SkeletonAnimation.state.Event -= State_Event;
		_SkeletonAnimation.skeletonDataAsset = skeletonDataAsset;
		_MeshRenderer.sharedMaterial = skeMaterial;
		_SkeletonAnimation.Initialize(true);
		_SkeletonAnimation.state.SetAnimation(0, SOLDIER_ANIMATION_NAME.STAND, true);

		_SkeletonAnimation.state.End += State_End;
		_SkeletonAnimation.state.Complete += State_Complete;
		_SkeletonAnimation.state.Event += State_Event;
	}


	//Effect
	protected virtual void CreateWaterFootEffect()
	{
		// SetParent with false keeps the prefab's local transform values under the soldier. The
		// effect is placed at the water-foot bone's local X and Y; if the bone is missing the
		// object is deactivated.
		_WaterFootStepEff = Instantiate (Resources.Load (GAME_PATH.WATER_FOOT_PREFAB_PATH) as GameObject).GetComponent<ParticleSystem>();

		_WaterFootStepEff.transform.SetParent(this.C_Transform, false);
		_WaterFootStepEff.Stop ();
		for (int index = 0; index < _SkeletonAnimation.skeleton.Bones.Items.Length; index++) 
		{
			if(_SkeletonAnimation.skeleton.Bones.Items[index].data.name.Equals(SPINE_BONE_NAME.SOLDIER_WATER_FOOT_BONE))
			{
				_WaterFootBone = _SkeletonAnimation.skeleton.Bones.Items[index];
				break;
			}
		}
		if (_WaterFootBone != null) 
		{
			_WaterFootStepEff.transform.localPosition = new Vector3 (_WaterFootBone.X, _WaterFootBone.Y, 0.01f);
		} 
		else 
		{
			_WaterFootStepEff.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Scale is 2 for most classes and 1.2 for beast, giant and treant; Stop with
	/// StopEmittingAndClear removes particles left from the object's previous use.
	/// </summary>
	protected virtual void InitWaterFootWffect ()
	{
		if (_WaterFootStepEff == null) {
			CreateWaterFootEffect ();
		} 
		if(this.JobClass != SOLDIER_CLASS.BEAST && this.JobClass != SOLDIER_CLASS.GIANT && this.JobClass != SOLDIER_CLASS.TREANT){
			_WaterFootStepEff.transform.localScale = PineUtil.VECTOR_3_ONE * 2;

		} else {
			_WaterFootStepEff.transform.localScale = PineUtil.VECTOR_3_ONE * 1.2f;

		}
		_WaterFootStepEff.Stop (false, ParticleSystemStopBehavior.StopEmittingAndClear);
	}

	/// <summary>
	/// Air units never touch the effect. Ground units play it while in FIND or MARCHING with x
	/// inside the river range and stop it outside; in other states it is stopped.
	/// </summary>
	protected virtual void UpdateWaterStepFoot ()
	{
		if (SoldierType != SOLDIER_TYPE.AIR) {
			if (State == SOLDIER_STATE.FIND || State == SOLDIER_STATE.MARCHING) {
				if (this.C_Transform.position.x >= PRE_DEFINE_POSITION.RIVER_MIN_X && this.C_Transform.position.x <= PRE_DEFINE_POSITION.RIVER_MAX_X) {
					if (!_WaterFootStepEff.isPlaying) {
						_WaterFootStepEff.Play ();	
					} 
				} else {
					if (_WaterFootStepEff.isPlaying) {
						_WaterFootStepEff.Stop ();	
					}
				}
			} else {
				_WaterFootStepEff.Stop();
			}
		}
	}

}
