/*
 * Drives a wall pillar's visuals: three Spine skeletons (gate, upper column, lower column) that
 * flash when hit, a gate that opens and closes as friendly ground soldiers pass, level-up effects,
 * and a break sequence on death. Initialize must run first, because it subscribes to gate
 * animation end events and creates the effect instances and property blocks that Injure, Upgrade
 * and Death use. The gate state moves from CLOSE through ANIMATING to OPEN and back.
 * UpdatePillarLive starts each transition and Gate_State_End completes it when the Spine track
 * ends. Death reveals ash, plays explosions and break animations, then fades both columns out.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class ClientWall : ClientPillar
{
	[Header("Spine Skeletons")]
	public SkeletonAnimation Gate_SkeletonAnimation;
	public SkeletonAnimation UpColumn_SkeletonAnimation;
	public SkeletonAnimation DownColumn_SkeletonAnimation;

	[Header("Pillar Damage Effect")]
	public PillarDamageEffectController PillarDamageEffect;
	public PillarDamageEffectController BreakingPillarDamageEffect;

	[Header("Break Explosion")]
	public GameObject BreakExplosion;

	[Header("Level Up controller")]
	public WallLevelUp WallLevelUp_GC;

	[Header("Ash sprites")]
	public SpriteRenderer AshUp;
	public SpriteRenderer AshBottom;

	public enum GATE_STATE
	{
		OPEN,
		ANIMATING,
		CLOSE,
	}
	/// <summary>
	/// UpdatePillarLive acts only on CLOSE or OPEN, so ANIMATING blocks a second transition from
	/// starting. Only Gate_State_End moves the state out of ANIMATING.
	/// </summary>
	private GATE_STATE _Gate_State;

	// Level up
	private LevelUpSpineEff[] _LevelUpSkeletonEffects;
	private ParticleSystem[] _LevelUpParticles;

	// Break explosion
	private GameObject[] BreakExplosionEffs;

	// Fill inside property
	private MaterialPropertyBlock _GateBlock;
	private MeshRenderer _GateMeshRenderer;

	private MaterialPropertyBlock _UpColumnBlock;
	private MeshRenderer _UpColumnMeshRenderer;

	private MaterialPropertyBlock _DownColumnBlock;
	private MeshRenderer _DownColumnMeshRenderer;

	private Vector3 _GateOriginPosition;

	// Macro.
	private float _PercentToDisplaySmokeDamageEff;
	/// <summary>
	/// Both values are fractions of max HP, read from design data in Initialize. Injure tests the
	/// fire threshold first, so with fire 0.3 and smoke 0.6 on a 1000 HP wall, 250 HP takes the
	/// fire branch, 500 HP takes the smoke branch, and 700 HP takes neither.
	/// </summary>
	private float _PercentToDisplayFireDamageEff;

	public void OpenGate()
	{
		// The state stays ANIMATING until Gate_State_End sees the OPEN animation finish on track
		// 0.
		_Gate_State = GATE_STATE.ANIMATING;
		Gate_SkeletonAnimation.state.SetAnimation(0, GATE_ANIMATION_NAME.OPEN, false);
	}

	public void CloseGate()
	{
		_Gate_State = GATE_STATE.ANIMATING;
		Gate_SkeletonAnimation.state.SetAnimation(0, GATE_ANIMATION_NAME.CLOSE, false);
	}

	public override void Initialize(Ser_Pillar pillarData, int layer)
	{
		base.Initialize(pillarData, layer);

		_Gate_State = GATE_STATE.CLOSE;
		// This subscription is the only path out of ANIMATING. Without it, the first OpenGate
		// would leave the gate stuck.
		Gate_SkeletonAnimation.state.End += Gate_State_End;
		Gate_SkeletonAnimation.state.SetAnimation(0, GATE_ANIMATION_NAME.STAND, false);

		UpColumn_SkeletonAnimation.state.SetAnimation(0, COLUMN_ANIMATION_NAME.UP_STAND, false);
		DownColumn_SkeletonAnimation.state.SetAnimation(0, COLUMN_ANIMATION_NAME.DOWN_STAND, false);

		// Level up
		Vector3[] createPositions = new Vector3[] {
			new Vector3(0f, -0.6f, -10f),
			new Vector3(0f, -2.5f, -10f),
			new Vector3(0f, 0.8f, -10f),
		};
		// Each position gets one Spine effect and one particle system. ShowLevelUpEffect indexes
		// both arrays with the same loop, so they must stay the same length.
		_LevelUpSkeletonEffects = new LevelUpSpineEff[createPositions.Length];
		_LevelUpParticles = new ParticleSystem[createPositions.Length];
		for (int i = 0; i < createPositions.Length; i++) {
			SkeletonAnimation spineAnimation = Instantiate(LevelUpEffPrefab);
			spineAnimation.name = "LevelUpEff";
			spineAnimation.transform.parent = C_Transform;
			spineAnimation.transform.localPosition = createPositions[i];

			_LevelUpSkeletonEffects[i] = new LevelUpSpineEff(spineAnimation);

			_LevelUpParticles[i] = Instantiate(LevelUpParticlePrefab);
			_LevelUpParticles[i].transform.parent = transform;
			_LevelUpParticles[i].transform.localPosition = createPositions[i];
		}

		// Each part gets its own property block, so InjureAnimationPart can tint one renderer
		// without touching the shared material. A fresh block reads _FillPhase as 0, which lets
		// the first flash start.
		_GateBlock = new MaterialPropertyBlock();
		_GateMeshRenderer = Gate_SkeletonAnimation.gameObject.GetComponent<MeshRenderer>();
		_GateMeshRenderer.SetPropertyBlock(_GateBlock);

		_UpColumnBlock = new MaterialPropertyBlock();
		_UpColumnMeshRenderer = UpColumn_SkeletonAnimation.gameObject.GetComponent<MeshRenderer>();
		_UpColumnMeshRenderer.SetPropertyBlock(_UpColumnBlock);

		_DownColumnBlock = new MaterialPropertyBlock();
		_DownColumnMeshRenderer = DownColumn_SkeletonAnimation.gameObject.GetComponent<MeshRenderer>();
		_DownColumnMeshRenderer.SetPropertyBlock(_DownColumnBlock);

		// ShakeGate moves the gate to absolute local positions and snaps back to this stored
		// origin when it completes.
		_GateOriginPosition = Gate_SkeletonAnimation.transform.localPosition;

		// Break explosion
		BreakExplosionEffs = new GameObject[2];
		// SetParent with worldPositionStays false makes the offsets set below relative to the
		// wall.
		for (int a = 0; a < 2; ++a)
		{
			BreakExplosionEffs[a] = Instantiate(BreakExplosion);
			BreakExplosionEffs[a].transform.SetParent(C_Transform, false);
		}
		BreakExplosionEffs[0].transform.localPosition = new Vector3(0f, 0.15f, -6f);
		BreakExplosionEffs[1].transform.localPosition = new Vector3(0f, -0.65f, -6.01f);

		// Macro
		_PercentToDisplaySmokeDamageEff = DesignHelper.GetDesignHpPercentWallDisplaySmoke();
		_PercentToDisplayFireDamageEff = DesignHelper.GetDesignHpPercentWallDisplayFire();

		FireOnPillardInitialize();
		// The ash stays invisible at zero alpha until Death sets it to white.
		AshUp.color = PineUtil.COLOR_ZERO_ALPHA;
		AshBottom.color = PineUtil.COLOR_ZERO_ALPHA;
	}

	public override void Injure(int attackPower, int currentHp, int maxHp, SOLDIER_RACE enemyRace, SOLDIER_CLASS enemyClass)
	{
		base.Injure(attackPower, currentHp, maxHp, enemyRace, enemyClass);
		// The flash runs on every hit, whatever the HP. Only the damage effects below depend on
		// the thresholds.
		InjureAnimation();

		// The fire branch also sets the fence to its damaged (non-broken) color and plays loop
		// sound index 2. The smoke branch plays only the wall effect and index 1.
		if (currentHp < (maxHp * _PercentToDisplayFireDamageEff))
		{
			PlayWallDamageEffect();

			GameManagerController.Instance.Field_GC.PlayFenceDamageEffect(GameManagerController.Instance.GetIsHome(ClientID));
			GameManagerController.Instance.Field_GC.SetFenceColorBreak(GameManagerController.Instance.GetIsHome(ClientID), false);

			AudioController.Instance.PlayCastleBreakFireLoopSound(2);
		}
		else if (currentHp < (maxHp * _PercentToDisplaySmokeDamageEff))
		{
			PlayWallDamageEffect();

			AudioController.Instance.PlayCastleBreakFireLoopSound(1);
		}
	}

	public override void UpdatePillar(float updateTime)
	{
		base.UpdatePillar(updateTime);
	}

	public override void Upgrade(int level)
	{
		Ser_Pillar pillarWallData = DesignHelper.GetDesignPillarWall(level);
		AttackPower = pillarWallData.AttackPower;
		Range = pillarWallData.Range;

		float oldHp = MaxHp;
		float newHp = pillarWallData.TowerHP;
		// The current HP keeps its ratio across the upgrade. For example, 300 of 1000 HP gives
		// 0.3, and a new max of 1500 gives 450. The ratio must use the old MaxHp, which is why
		// MaxHp is overwritten only afterwards.
		float percentage = (_CurrentHp * 1.0f) / oldHp;
		float dt = percentage * newHp;

		_CurrentHp = Mathf.RoundToInt(dt);
		MaxHp = pillarWallData.TowerHP;

		ShowLevelUpEffect();

		// Wall effect
		if (WallLevelUp_GC != null)
		{
			// Passes this client's home flag, the new level and its minimap id, with true where
			// RefreshSpinePillar passes false.
			WallLevelUp_GC.LeveUpWalls(GameManagerController.Instance.GetIsHome(ClientID), level,
				GameManagerController.Instance.Field_GC.GetMiniMapID(ClientID), true);
		}

		ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(ClientID);
		// For each bow-man team, only its first soldier receives the new current HP through
		// UpgradeHpText.
		for (int a = 0; a < kingdom.Army.Count; ++a)
		{
			if (kingdom.Army[a].TeamBestJob == SOLDIER_CLASS.BOW_MAN)
			{
				ClientBowman soldier = kingdom.Army[a].Soldiers[0] as ClientBowman;
				soldier.UpgradeHpText(_CurrentHp);
			}
		}
	}

	public void ShakeGate(float strength = 1.0f)
	{
		// The shake is five 0.01 s steps, about 0.05 s in all. Each step sets an absolute local
		// x,y that scales with strength and keeps the origin z. For example, strength 2 makes the
		// first step (-0.07, 0.06).
		if (DOTween.IsTweening(Gate_SkeletonAnimation.gameObject) == false)
		{
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(Gate_SkeletonAnimation.transform.DOLocalMove(new Vector3(-0.035f * strength, 0.03f * strength, _GateOriginPosition.z), 0.01f, false));
			mySequence.Append(Gate_SkeletonAnimation.transform.DOLocalMove(new Vector3(-0.05f * strength, -0.025f * strength, _GateOriginPosition.z), 0.01f, false));
			mySequence.Append(Gate_SkeletonAnimation.transform.DOLocalMove(new Vector3(0.025f * strength, 0.026f * strength, _GateOriginPosition.z), 0.01f, false));
			mySequence.Append(Gate_SkeletonAnimation.transform.DOLocalMove(new Vector3(-0.05f * strength, -0.019f * strength, _GateOriginPosition.z), 0.01f, false));
			mySequence.Append(Gate_SkeletonAnimation.transform.DOLocalMove(new Vector3(0.04f * strength, 0.012f * strength, _GateOriginPosition.z), 0.01f, false));
			mySequence.SetAutoKill(true);
			// Restores the exact origin, because the last step ends at an offset rather than at
			// rest.
			mySequence.OnComplete(() => { Gate_SkeletonAnimation.transform.localPosition = _GateOriginPosition; });
			mySequence.Play();
		}
	}

	public override void RefreshSpinePillar()
	{
		// Resets the wall visuals to level 1 for this client's side and minimap id.
		WallLevelUp_GC.LeveUpWalls(GameManagerController.Instance.GetIsHome(ClientID), 1, 
			GameManagerController.Instance.Field_GC.GetMiniMapID(ClientID), false);
	}

	public void FireOnPillardInitialize()
	{
		PillarDamageEffect.Initialize();
		PillarDamageEffect.SetEffectScale(new Vector3(2f, 2f, 2f));
		// Only the regular damage effect gets the lowered smoke alpha. The breaking effect keeps
		// only the scale.
		PillarDamageEffect.SetEffectSmokeAlpha(0.3f);

		BreakingPillarDamageEffect.Initialize();
		BreakingPillarDamageEffect.SetEffectScale(new Vector3(2f, 2f, 2f));
	}

	public void PlayWallDamageEffect()
	{
		PillarDamageEffect.ShowDamageEffect(true, true, false);
	}

	public void StopWallDamageEffect()
	{
		PillarDamageEffect.StopDamageEffect();
	}

	protected override void Death(System.Action callback = null)
	{
		base.Death(callback);

		AshUp.color = Color.white;
		AshBottom.color = Color.white;

		AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_DESTROY_TOWER, 1f);

		PlayExplosionBreak();
		StopWallDamageEffect();
		// Passing true switches the fence to its broken color, while Injure's fire branch passes
		// false.
		GameManagerController.Instance.Field_GC.SetFenceColorBreak(GameManagerController.Instance.GetIsHome(ClientID), true);

		// The coroutine starts the break animations. The breaking damage effect is shown right
		// after.
		StartCoroutine(OnDeathCoroutine());

		BreakingPillarDamageEffect.ShowDamageEffect(true, false, false);
	}

	protected override void UpdatePillarLive(float updateTime)
	{
		ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(ClientID);
		// While closed, the gate opens for soldiers from non-bow-man teams that are not in SPAWN
		// or STAND. The soldier must be non-AIR and within 0.75 of the wall on both axes.
		if (_Gate_State == GATE_STATE.CLOSE)
		{
			for (int a = 0; a < kingdom.Army.Count; ++a)
			{
				if (kingdom.Army[a].TeamBestJob != SOLDIER_CLASS.BOW_MAN &&
					kingdom.Army[a].State != TEAM_STATE.SPAWN && kingdom.Army[a].State != TEAM_STATE.STAND)
				{
					ClientTeamSoldier soldierClient = kingdom.Army[a];
					for (int b = 0; b < soldierClient.Soldiers.Count; ++b)
					{
						if (soldierClient.Soldiers[b].SoldierType != SOLDIER_TYPE.AIR)
						{
							var dtWorldX = C_Transform.position.x - soldierClient.Soldiers[b].C_Transform.position.x;
							var deltaWorldX = Mathf.Abs(dtWorldX);
							var deltaWorldY = Mathf.Abs((C_Transform.position - soldierClient.Soldiers[b].C_Transform.position).y);
							bool decideToOpen = (deltaWorldX < 0.75f) && (deltaWorldY < 0.75f);

							if (decideToOpen == true)
							{
								// The side rule differs by home flag. A home wall opens only when
								// the soldier's x is below the wall's, and an away wall only when
								// it is above. For example, a wall at x 5 and a soldier at 4.5
								// give dtWorldX 0.5, which opens a home wall.
								if (GameManagerController.Instance.GetIsHome(ClientID) == true)
								{
									if (dtWorldX > 0f)
									{
										OpenGate();
										// Setting both counters to 1000 ends both loops, so
										// OpenGate is called at most once per update.
										a = 1000;
										b = 1000;
									}
								}
								else
								{
									if (dtWorldX < 0f)
									{
										OpenGate();
										a = 1000;
										b = 1000;
									}
								}
							}
						}
					}
				}
			}
		}
		else if (_Gate_State == GATE_STATE.OPEN)
		{
			// While open, the gate stays open as long as any qualifying soldier is inside the 0.75
			// box. Unlike opening, this check ignores soldier type and which side the soldier is
			// on.
			bool decideToClose = true;
			for (int a = 0; a < kingdom.Army.Count; ++a)
			{
				if (kingdom.Army[a].TeamBestJob != SOLDIER_CLASS.BOW_MAN &&
					kingdom.Army[a].State != TEAM_STATE.SPAWN && kingdom.Army[a].State != TEAM_STATE.STAND)
				{
					ClientTeamSoldier soldierClient = kingdom.Army[a];
					for (int b = 0; b < soldierClient.Soldiers.Count; ++b)
					{
						var deltaWorldX = Mathf.Abs((C_Transform.position - soldierClient.Soldiers[b].C_Transform.position).x);
						var deltaWorldY = Mathf.Abs((C_Transform.position - soldierClient.Soldiers[b].C_Transform.position).y);
						bool decideToOpen = (deltaWorldX < 0.75f) && (deltaWorldY < 0.75f);

						if (decideToOpen == true)
						{
							decideToClose = false;
							a = 1000;
							b = 1000;
						}
					}
				}
			}

			if (decideToClose == true)
			{
				CloseGate();
			}
		}

		// The base live update runs after the gate decision on every frame.
		base.UpdatePillarLive(updateTime);
	}

	protected override void ShowLevelUpEffect()
	{
		for (int a = 0; a < _LevelUpSkeletonEffects.Length; ++a)
		{
			LevelUpSpineEff levelUpSpines = _LevelUpSkeletonEffects[a];
			// Plays the "light_gate" Spine animation and its particles together at each of the
			// three positions created in Initialize.
			levelUpSpines.PlaySpineAnimation("light_gate");

			_LevelUpParticles[a].Play();
		}
	}

	void Gate_State_End(Spine.TrackEntry trackEntry)
	{
		// Only OPEN and CLOSE change the state. STAND and BREAK end without touching it.
		if (trackEntry.Animation.Name.Equals(GATE_ANIMATION_NAME.OPEN))
		{
			_Gate_State = GATE_STATE.OPEN;
		}
		else if (trackEntry.Animation.Name.Equals(GATE_ANIMATION_NAME.CLOSE))
		{
			_Gate_State = GATE_STATE.CLOSE;
		}
	}

	private void PlayExplosionBreak()
	{
		GameObject breakExp;
		ParticleSystem[] particleSystems;

		for (int a = 0, cacheLength = BreakExplosionEffs.Length; a < cacheLength; a++)
		{
			breakExp = BreakExplosionEffs[a];
			// The child particle systems are collected again on each call, not cached.
			particleSystems = breakExp.GetComponentsInChildren<ParticleSystem>();
			for (int b = 0; b < particleSystems.Length; b++)
			{
				particleSystems[b].Play();
			}
		}
	}

	private void InjureAnimation()
	{
		// All three parts flash together, each through its own block and renderer.
		InjureAnimationPart(_GateBlock, _GateMeshRenderer);
		InjureAnimationPart(_UpColumnBlock, _UpColumnMeshRenderer);
		InjureAnimationPart(_DownColumnBlock, _DownColumnMeshRenderer);
	}

	private void InjureAnimationPart(MaterialPropertyBlock block, MeshRenderer meshRenderer)
	{
		int fillPhase = Shader.PropertyToID("_FillPhase");
		int fillColor = Shader.PropertyToID("_FillColor");

		float animTime = 0.4f;
		float fillPhaseValue = 0;
		float desFillPhaseValue = 0.5f;

		// A nonzero _FillPhase means a flash is still running on this part, so further hits are
		// ignored until it resets. The flash is blue on the home side and red otherwise.
		if (block.GetFloat(fillPhase) == 0)
		{
			Color colorFill = Color.red;
			if (GameManagerController.Instance.GetIsHome(ClientID) == true)
			{
				colorFill = Color.blue;
			}

			block.SetColor(fillColor, colorFill);
			meshRenderer.SetPropertyBlock(block);

			// The phase rises from 0 to 0.5 over 0.2 s, then falls back to 0 over another 0.2 s,
			// 0.4 s in all. Every step pushes the block to the renderer, because the block alone
			// has no visible effect.
			DOTween.To(() => fillPhaseValue, (value) =>
			{
				block.SetFloat(fillPhase, value);
				meshRenderer.SetPropertyBlock(block);
			},
			desFillPhaseValue,
			animTime / 2f).SetAutoKill().SetEase(Ease.Linear).OnComplete(() =>
			{
				DOTween.To(() => desFillPhaseValue, (value) =>
				{
					block.SetFloat(fillPhase, value);
					meshRenderer.SetPropertyBlock(block);
				},
				0f,
				animTime / 2f).SetAutoKill().SetEase(Ease.Linear).OnComplete(() =>
				{
					// Resetting the phase to 0 re-arms the guard above for the next hit.
					block.SetColor(fillColor, Color.white);
					block.SetFloat(fillPhase, 0f);
					meshRenderer.SetPropertyBlock(block);
				});
			});
		}
	}

	IEnumerator OnDeathCoroutine()
	{
		// Each skeleton returns to its setup pose first, so the break animations start from the
		// rest pose.
		Gate_SkeletonAnimation.skeleton.SetToSetupPose();
		Gate_SkeletonAnimation.state.SetAnimation(0, GATE_ANIMATION_NAME.BREAK, false);

		UpColumn_SkeletonAnimation.skeleton.SetToSetupPose();
		UpColumn_SkeletonAnimation.state.SetAnimation(0, COLUMN_ANIMATION_NAME.UP_BREAK, false);

		DownColumn_SkeletonAnimation.skeleton.SetToSetupPose();
		DownColumn_SkeletonAnimation.state.SetAnimation(0, COLUMN_ANIMATION_NAME.DOWN_BREAK, false);

		// After one second, only the two columns fade from alpha 1 to 0 over 0.2 s. The gate
		// skeleton is not faded.
		yield return new WaitForSeconds(1f);

		LeanTween.value(this.gameObject, 1f, 0f, 0.2f).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
		{
			UpColumn_SkeletonAnimation.skeleton.A = value;
			DownColumn_SkeletonAnimation.skeleton.A = value;
		});
	}
}
