// The battle scene and every prefab the battle loads, standing in for the scene and prefab files:
// GameScene's roots, the field's layout (the inspector values of the field, fences and GUI), the
// prefabs loaded by path (kingdom, team, pillars, soldiers of each class in both colours, cannon,
// projectiles, effects, deploy clock, win/lose, maps and weather) and by bare name from the pool.
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static SceneParts;

public static class GameScenes
{
    #region Field layout (world units; the camera shows x -6.67..6.67, y -3.75..3.75)
    // The battle field, the box the deploy area is kept in.
    static readonly Vector2 FieldCenter = new Vector2(0f, 0.05f), FieldSize = new Vector2(13.2f, 5.7f);
    // Fence parts: home top and bottom, enemy top and bottom, leaving the gate (the wall, over the
    // road at y 0.5) open between them.
    static readonly Vector2[] FenceCenters = { new Vector2(-2.85f, 2.35f), new Vector2(-2.85f, -1.55f), new Vector2(2.9f, 2.35f), new Vector2(2.9f, -1.55f) };
    static readonly Vector2 FenceSize = new Vector2(0.4f, 1.9f);
    #endregion

    public static void Register()
    {
        #region GameScene
        Engine.RegisterScene(SCENE_NAME.GAMEPLAY, BattleRoots, SetUpBattleScene);
        Engine.Hint(typeof(GUIController), "GUIStaminaElements", 2, typeof(GUIStamina));
        Engine.Hint(typeof(GUIController), "EquippedSlots", 2, typeof(GUISlotManager));
        Engine.Hint(typeof(BackgroundController), "FenceParts", 4, typeof(BoxCollider2D));
        // The statistics panel: one row per card of each deck.
        Engine.Hint(typeof(StatisticsGUIInformation), "CardImgs", 5, typeof(Image));
        foreach (string texts in new[] { "CardNameTxts", "CardEnergyTxts", "CardDeployedTxt", "CardKillTxt", "CardDmgBuildingTxt", "CardTotalEneryTxt" })
            Engine.Hint(typeof(StatisticsGUIInformation), texts, 5, typeof(Text));
        #endregion

        #region Prefabs loaded by path
        Prefab(GAME_PATH.KINGDOM_PREFAB_PATH, typeof(ClientKingdom));
        Prefab(GAME_PATH.TEAM_PREFAB_PATH, typeof(ClientTeamSoldier));
        Prefab("Prefabs/Architects/Castle/BlueCastle", typeof(ClientCastle), typeof(CircleCollider2D));
        Prefab("Prefabs/Architects/Castle/RedCastle", typeof(ClientCastle), typeof(CircleCollider2D));
        Prefab("Prefabs/Architects/Wall/BlueWall", typeof(ClientWall));
        Prefab("Prefabs/Architects/Wall/RedWall", typeof(ClientWall));
        Prefab("Prefabs/Architects/Cannon/BaseCannon", typeof(ClientCannon));
        Prefab("Prefabs/Select/DeployClockController", typeof(DeployClockController));
        Prefab(GAME_PATH.WATER_FOOT_PREFAB_PATH, typeof(ParticleSystem));
        Prefab("Prefabs/Effects/Particle/smoke_hero_down", typeof(ParticleSystem));
        Prefab("Prefabs/Effects/Particle/particle_you_win_02", typeof(ParticleSystem));
        Prefab("Prefabs/Effects/Spines/LevelUpEffect", typeof(SkeletonAnimation));
        Prefab("Prefabs/GUI/WinLose/WinSpine", typeof(RectTransform), typeof(WinEndBattleAnimation));
        Prefab("Prefabs/GUI/WinLose/LoseSpine", typeof(RectTransform), typeof(EndBattleAnimation));
        foreach (string ground in new[] { GAME_PATH.GRASS_LAND_PATH, GAME_PATH.ICEBERG_PATH, GAME_PATH.SMUG_PATH, GAME_PATH.VOLCANO_PATH })
            Prefab(ground, typeof(SpriteRenderer), typeof(BackgroundDecorationRandomController));
        Prefab(GAME_PATH.WEATHER_RAINNY, typeof(ParticleSystem));
        Prefab(GAME_PATH.WEATHER_SNOW, typeof(ParticleSystem));
        Prefab(GAME_PATH.WEATHER_SUNSHINE, typeof(SunShineManager));
        #endregion

        #region Soldiers (by design path and by pool name, both colours) and their pooled projectiles and effects
        foreach (var soldier in Soldiers)
        {
            foreach (string side in new[] { "Blue", "Red" })
            {
                Prefab("Prefabs/Soldiers/" + side + "/" + soldier.Key, soldier.Value);
                Prefab(soldier.Key + "_" + side.ToUpperInvariant(), soldier.Value);
            }
        }
        foreach (var pooled in Pooled)
        {
            Prefab(pooled.Key, pooled.Value);
        }
        #endregion

        // What the prefab files hold beyond their scripts: effects, companions, pool names.
        foreach (string path in Registered) Furnish(Resources.Load<GameObject>(path));
    }

    static readonly List<string> Registered = new List<string>();

    static void Prefab(string path, params Type[] components)
    {
        Engine.RegisterPrefab(path, components);
        if (!Registered.Contains(path)) Registered.Add(path);
    }

    #region GameScene
    /// <summary>GameScene's roots (ReplayScene and TutorialGameScene add theirs to these).</summary>
    public static readonly Type[] BattleRoots =
    {
        typeof(GameManagerController), typeof(GUIController), typeof(AIManager), typeof(PoolingSystemHelper),
        typeof(AudioController), typeof(FirebaseModuleManagerController), typeof(NetworkManager),
    };

    /// <summary>
    /// The battle scene's inspector values, companions and prefab templates (also for the scenes
    /// built on GameScene).
    /// </summary>
    public static void SetUpBattleScene(Scene scene)
    {
        GameManagerController game = Find<GameManagerController>(scene.GetRootGameObjects());

        // The field's box collider (the deploy area is kept inside it) and its limits.
        FieldController field = game.Field_GC;
        BoxCollider2D box = field.gameObject.AddComponent<BoxCollider2D>();
        box.size = FieldSize;
        box.offset = FieldCenter;
        // Home deploys left of the river (x -0.9); troops pushing forward take the line up to the
        // enemy wall, then to the enemy castle; the line falls back behind a fallen home wall and
        // never below the home wall, then the home castle, while enemies push in.
        field.MinLimitPos = new Vector3(-1f, 0, 0);
        field.MaxLimitPos = new Vector3(2.3f, 0, 0);
        field.MaxCastleLimitPos = new Vector3(4.3f, 0, 0);
        field.PillardLimitPos = new Vector3(-3.3f, 0, 0);
        field.DefendLimitPos = new Vector3(-2.3f, 0, 0);
        field.DefendCastleLimitPos = new Vector3(-4.3f, 0, 0);

        // The fences, each with its sprite.
        BackgroundController background = field.BackgroundManager;
        for (int i = 0; i < background.FenceParts.Length; i++)
        {
            BoxCollider2D fence = background.FenceParts[i];
            fence.size = FenceSize;
            fence.transform.position = FenceCenters[i];
            fence.gameObject.AddComponent<SpriteRenderer>();
        }
        background.FenceLeft = background.FenceParts[0];
        background.FenceRight = background.FenceParts[2];

        // The little animals in the corners, butterflies over the river, clouds over the field.
        BackgroundSpawner spawner = background.BGSpawner;
        spawner.SquirrelLabelList = new List<SquirrelLabel>
        {
            new SquirrelLabel { IsMove = true, OriginPosition = new Vector3(-5.8f, -2.6f, 0), DesPosition = new Vector3(-4.6f, -2.4f, 0), MoveTime = 3f },
            new SquirrelLabel { IsMove = false, OriginPosition = new Vector3(5.6f, 2.7f, 0), DesPosition = new Vector3(5.6f, 2.7f, 0), MoveTime = 3f },
        };
        spawner.ButterflyLabelList = new List<ButterflyLabel>
        {
            new ButterflyLabel { MoveTime = 15f, Positions = new[] { new BezierPosition { Position = new Vector3(-0.5f, -2f, -5f), Strength = 1f }, new BezierPosition { Position = new Vector3(0.4f, 2.5f, -5f), Strength = 1f } } },
        };
        spawner.FlyingCloudLabelList = new List<FlyingCloudLabel>
        {
            new FlyingCloudLabel { StartPosition = new Vector3(-6f, 2.8f, 0), Size = Vector3.one, Speed = 0.3f },
            new FlyingCloudLabel { StartPosition = new Vector3(2f, 1.5f, 0), Size = Vector3.one * 0.8f, Speed = 0.2f },
        };

        // The upgrade button sits on the ready panel, which shows once the cooldown is over; the game disables
        // it while the stamina is short. It calls its handler.
        GUIUpgrade upgrade = Find<GUIController>(scene.GetRootGameObjects()).UpgradeGUI;
        upgrade.UpgradeBtn.transform.SetParent(upgrade.UpgradeReadyPnl, false);
        upgrade.UpgradeDisableImg.transform.SetParent(upgrade.UpgradeReadyPnl, false);
        Engine.AddPersistentListener(upgrade.UpgradeBtn.onClick, upgrade.OnUpgradeBtnPress);

        // The host role's debug text and the host takeover helper.
        game.NetworkServer_GC.gameObject.AddComponent<FakingHostHelper>();
        // The lag spinner of an online battle shows from an average ping of 200 ms (its inspector range is 150-300).
        game.NetworkNotification_GC.LIMIT_TO_SHOW = 200;

        foreach (GameObject root in scene.GetRootGameObjects()) Furnish(root, false);
        PrefabFieldsToTemplates(scene, template => Furnish(template));

        // The bot's deploy spots (it plays the right side): in front of its wall, behind it once
        // the wall is down, its front line, the middle, and its archers' spots behind the wall.
        AIManager ai = Find<AIManager>(scene.GetRootGameObjects());
        foreach (FrontierAI_P4 level in new FrontierAI_P4[] { ai.AI_Level_1_Prefab, ai.AI_Level_2_Prefab, ai.AI_Level_3_Prefab, ai.AI_Level_4_Prefab, ai.AI_Level_5_Prefab })
        {
            level.AFTER_CASTLE_RIGHT_POSITION = new Vector3(2f, 0.5f, 0);
            level.AFTER_CASTLE_RIGHT_2_POSITION = new Vector3(3.8f, 0.5f, 0);
            level.AFTER_CASTLE_LEFT_POSITION = new Vector3(1f, 0.5f, 0);
            level.CENTER_POSITION = new Vector3(0, 0.5f, 0);
            level.RangerDefendPositions = new[] { new Vector3(3.6f, 1.2f, 0), new Vector3(3.6f, -0.2f, 0), new Vector3(4.2f, 0.5f, 0) };
        }
    }
    #endregion

    #region Furnishing
    /// <summary>
    /// Fills in what the scene and prefab files hold beyond the scripts' own references: effect
    /// objects carry particle systems, GUI parts their images and canvas groups, and prefabs read
    /// from the pool by their name are named so.
    /// </summary>
    static void Furnish(GameObject root, bool isTemplate = true)
    {
        if (root == null) return;
        var prefabChildren = new List<GameObject>();
        foreach (Component owner in root.GetComponentsInChildren<Component>(true))
        {
            if (owner == null || owner is Transform) continue;
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (OwnParts.TryGetValue(t.Name, out Type[] ownParts))
                    foreach (Type part in ownParts) if (owner.GetComponent(part) == null) owner.gameObject.AddComponent(part);
            if (ChildParts.TryGetValue(owner.GetType().Name, out Type[] childParts) && !Array.Exists(owner.GetComponentsInChildren<Component>(true), c => childParts[0].IsInstanceOfType(c)))
            {
                var child = new GameObject(childParts[0].Name);
                child.transform.SetParent(owner.transform, false);
                foreach (Type part in childParts) child.AddComponent(part);
            }
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // An animation picked in the inspector: named after its field.
                    if (f.FieldType == typeof(string) && f.IsDefined(typeof(SpineAnimation), true) && string.IsNullOrEmpty((string)f.GetValue(owner)))
                        f.SetValue(owner, f.Name.Trim('_').ToLowerInvariant());
                    GameObject target = f.GetValue(owner) switch { Component c => c ? c.gameObject : null, GameObject g => g, _ => null };
                    if (target == null || target == owner.gameObject) continue;
                    // The field by the script's own name, else by the class declaring it.
                    string key = owner.GetType().Name + "." + f.Name;
                    if (!Companions.ContainsKey(key) && !PoolNames.ContainsKey(key) && !ChildParts.ContainsKey(key) && !FieldTypes.ContainsKey(key) && !ChildEffects.Contains(key) && !RootEffects.Contains(key)) key = t.Name + "." + f.Name;
                    if (FieldTypes.TryGetValue(key, out Type subclass) && !subclass.IsInstanceOfType(f.GetValue(owner)))
                    {
                        // The prefab is a subclass of the field's type: its own wired template.
                        Component template = (Component)Resources.Load("Prefabs/Furnished/" + key.Replace('.', '/'), subclass);
                        Furnish(template.gameObject);
                        f.SetValue(owner, template);
                        if (target.transform.parent == owner.transform) Object.DestroyImmediate(target);
                        continue;
                    }
                    if (Companions.TryGetValue(key, out Type[] parts))
                        foreach (Type part in parts) if (target.GetComponent(part) == null) target.AddComponent(part);
                    if (PoolNames.TryGetValue(key, out string poolName)) target.name = poolName;
                    if (ChildParts.TryGetValue(key, out Type[] fieldChildParts) && target.transform.childCount == 0)
                    {
                        var child = new GameObject(fieldChildParts[0].Name);
                        child.transform.SetParent(target.transform, false);
                        foreach (Type part in fieldChildParts) child.AddComponent(part);
                    }
                    if ((f.Name.Contains("Prefab") || f.Name.Contains("Preafab")) && target.transform.parent == owner.transform) prefabChildren.Add(target);
                    bool isEffectField = (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Transform)) && IsEffectName(f.Name);
                    if (ChildEffects.Contains(key) || isEffectField) MakeEffect(target, RootEffects.Contains(key));
                }
        }
        if (ChildEffects.Contains(root.name)) MakeEffect(root, false);

        // In a prefab, a field naming another prefab points at that asset, not at a part of this
        // one: the child wiring made for it becomes a template of its own, so copies of this
        // prefab share it instead of carrying a live copy. (Scene fields: PrefabFieldsToTemplates.)
        if (isTemplate)
            foreach (GameObject child in prefabChildren)
                if (child != null && child.transform.parent != null) child.transform.SetParent(null, false);
    }

    static bool IsEffectName(string name)
    {
        foreach (string word in new[] { "Prefab", "Preafab", "Explosion", "Effect", "Smoke", "Eff", "Particle", "Aura" })
            if (name.Contains(word)) return true;
        return false;
    }

    /// <summary>
    /// An effect: a particle system on a first child (the game moves the found system's parent, the
    /// effect's root), and on the object itself where the game takes it from there.
    /// </summary>
    static void MakeEffect(GameObject effect, bool onItself)
    {
        if (effect.GetComponents<Component>().Length > 1 && effect.GetComponent<ParticleSystem>() == null && effect.transform.childCount > 0) return;
        if (onItself && effect.GetComponent<ParticleSystem>() == null) effect.AddComponent<ParticleSystem>();
        if (effect.transform.childCount == 0 || effect.transform.GetChild(0).GetComponent<ParticleSystem>() == null)
        {
            var child = new GameObject("Particle");
            child.transform.SetParent(effect.transform, false);
            child.AddComponent<ParticleSystem>();
        }
    }

    // Owner.Field -> components the referenced object carries besides the one the field names.
    static readonly Dictionary<string, Type[]> Companions = new Dictionary<string, Type[]>
    {
        { "GUIController.GameplayGUI", new[] { typeof(CanvasGroup) } },
        { "GUIStarController.GettingHomeMainStarCore", new[] { typeof(Image) } },
        { "GUIStarController.GettingHomeFirstStarCore", new[] { typeof(Image) } },
        { "GUIStarController.GettingVisitorMainStarCore", new[] { typeof(Image) } },
        { "GUIStarController.GettingVisitorFirstStarCore", new[] { typeof(Image) } },
        { "GUIStarController.CurrentHomeMainStarCore", new[] { typeof(Image) } },
        { "GUIStarController.CurrentHomeFirstStarCore", new[] { typeof(Image) } },
        { "GUIStarController.CurrentVisitorMainStarCore", new[] { typeof(Image) } },
        { "GUIStarController.CurrentVisitorFirstStarCore", new[] { typeof(Image) } },
        { "GUIStarController.GettingHomeStarPanel", new[] { typeof(CanvasGroup) } },
        { "GUIStarController.GettingVisitorStarPanel", new[] { typeof(CanvasGroup) } },
        { "GUIEndBattle.StarPanel", new[] { typeof(CanvasGroup) } },
        { "GUIEndBattle.BtnPanel", new[] { typeof(CanvasGroup) } },
        { "GUIEndBattle.FirstStartCore", new[] { typeof(Image) } },
        { "GUIEndBattle.MainStartCore", new[] { typeof(Image) } },
        { "FieldGUI.BlueAreaImg", new[] { typeof(Image) } },
        { "FieldGUI.RedAreaImg", new[] { typeof(Image) } },
        { "LevelUpGUI.LevelUpPnl", new[] { typeof(CanvasGroup) } },
        { "LevelUpGUI.CrownDestination", new[] { typeof(SkeletonGraphic) } },
        { "HealthTextDisplay.HealthCanvas", new[] { typeof(CanvasGroup) } },
        { "ClientWingsRider.SoldierTransform", new[] { typeof(SkeletonAnimation), typeof(BoneFollower) } },
        { "ClientWingsRider.PetTransform", new[] { typeof(SkeletonAnimation) } },
    };

    // Owner.Field -> the subclass the referenced prefab carries.
    static readonly Dictionary<string, Type> FieldTypes = new Dictionary<string, Type>
    {
        { "ClientBowman.HealthDisplayPrefabs", typeof(HealthTextDisplay) },
    };

    // Script (or its base) -> components on its own object.
    static readonly Dictionary<string, Type[]> OwnParts = new Dictionary<string, Type[]>
    {
        { "ClientSoldier", new[] { typeof(SkeletonAnimation) } },
        { "ClientCastle", new[] { typeof(SkeletonAnimation), typeof(CircleCollider2D) } },
        { "ClientQueen", new[] { typeof(SkeletonAnimation) } },
        { "ClientCannonBall", new[] { typeof(SpriteRenderer) } },
        { "ClientFetcherArrow", new[] { typeof(SpriteRenderer) } },
        { "ClientHuntressArrow", new[] { typeof(SpriteRenderer) } },
        { "ClientSpearmanHarpoon", new[] { typeof(SpriteRenderer) } },
        { "ClientArrow", new[] { typeof(SpriteRenderer) } },
        { "Sunshine", new[] { typeof(SpriteRenderer) } },
        { "GUISlot", new[] { typeof(CardTouchTrigger) } },
        { "DruidMagicRope", new[] { typeof(SkeletonAnimation) } },
        { "Squirrel", new[] { typeof(SkeletonAnimation) } },
        { "Butterfly", new[] { typeof(SkeletonAnimation) } },
        { "FlyingCloud", new[] { typeof(SpriteRenderer) } },
        { "GUIStartBattleManager", new[] { typeof(CanvasGroup) } },
        { "StickerAvatarGroup", new[] { typeof(CanvasGroup) } },
    };

    // Script, or Owner.Field, -> components of a child object found below it.
    static readonly Dictionary<string, Type[]> ChildParts = new Dictionary<string, Type[]>
    {
        { "DeployTextObject", new[] { typeof(Text) } },
        { "GUIStamina.SpacingLineGroup", new[] { typeof(Image) } },
    };

    // Owner.Field (or a pooled prefab) holding an effect besides the effect-named GameObject and
    // Transform fields.
    static readonly HashSet<string> ChildEffects = new HashSet<string>
    {
        "GUIEndBattle.FirstStartCore", "GUIEndBattle.MainStartCore", BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME,
    };

    // Owner.Field of an effect whose particle system the game takes from its root object.
    static readonly HashSet<string> RootEffects = new HashSet<string>
    {
        "ClientTreant.SummonEffectPrefab", "ClientWingsRider.LandingEffectPrefab", "ClientHuntressArrow.FireEffectPrefab",
    };

    // Owner.Field -> the pool name the game reads from the referenced prefab's name.
    static readonly Dictionary<string, string> PoolNames = new Dictionary<string, string>
    {
        { "ClientAngel.AngelAttackPrefab", POOLING_NAME.ANGEL_ATTACK_EFFECT },
        { "ClientBalloon.BombPrefab", POOLING_NAME.BALLOON_BOOM },
        { "ClientBombBat.DeathExplosionPrefab", POOLING_NAME.BOMB_BAT_DEATH_EXPLOSION },
        { "ClientBombShip.LaserExplosion", POOLING_NAME.BOMB_SHIP_LASER_EXPLOSION },
        { "ClientBombShip.DeathExplosion", POOLING_NAME.BOMB_SHIP_DEATH_EXPLOSION },
        { "ClientBombShipMinion.DeathExplosionPrefab", POOLING_NAME.BOMB_BAT_DEATH_EXPLOSION },
        { "ClientDragon.DragonBulletPrefab", POOLING_NAME.DRAGON_BULLET_EFFECT },
        { "ClientDragon.DragonBreathExplosionPrefab", POOLING_NAME.DRAGON_BREATH_EXPLOSION },
        { "ClientDragon.DragonBreathExplosionAirPrefab", POOLING_NAME.DRAGON_BREATH_AIR_EXPLOSION },
        { "ClientDruid.MagicPrefab", POOLING_NAME.DRUID_MAGIC },
        { "ClientFletcher.ArrowPrefab", POOLING_NAME.FLETCHER_ARROW },
        { "ClientHorde.HarpoonPrefab", POOLING_NAME.HORDE_HARPOON },
        { "ClientHuntress.ArrowPrefab", POOLING_NAME.HUNTRESS_ARROW },
        { "ClientPriest.MagicBallEffectPrefab", POOLING_NAME.PRIEST_ATTACK_EFFECT },
        { "ClientShaman.MagicPrefab", POOLING_NAME.SHAMAN_MAGIC },
        { "ClientSpearman.AxeWindCutterPrefab", POOLING_NAME.SPEARMAN_AXE_THROWER_WINDCUTTER },
        { "ClientWingsRider.HarpoonPrefab", POOLING_NAME.WINGS_RIDER_HARPOON },
    };
    #endregion

    #region Soldier and pool tables
    // Soldier prefab name (design data and pool, POOLING_NAME) -> its components.
    static readonly Dictionary<string, Type[]> Soldiers = new Dictionary<string, Type[]>
    {
        { POOLING_NAME.BOWMAN, new[] { typeof(ClientBowman) } },
        { POOLING_NAME.SWORDMAN, new[] { typeof(ClientSwordman) } },
        { POOLING_NAME.GUNNER, new[] { typeof(ClientGunner) } },
        { POOLING_NAME.CAVALRY, new[] { typeof(ClientCavalry) } },
        { POOLING_NAME.GIANT, new[] { typeof(ClientGiant) } },
        { POOLING_NAME.LANCER, new[] { typeof(ClientLancer) } },
        { POOLING_NAME.PRIEST, new[] { typeof(ClientPriest) } },
        { POOLING_NAME.BALLOON, new[] { typeof(ClientBalloon) } },
        { POOLING_NAME.GLADIATOR, new[] { typeof(ClientGladiator) } },
        { POOLING_NAME.CENTAURUS, new[] { typeof(ClientCentaurus) } },
        { POOLING_NAME.DRUID, new[] { typeof(ClientDruid) } },
        { POOLING_NAME.HUNTRESS, new[] { typeof(ClientHuntress) } },
        { POOLING_NAME.TREANT, new[] { typeof(ClientTreant) } },
        { POOLING_NAME.TREANT_MINION, new[] { typeof(ClientTreantMinion) } },
        { POOLING_NAME.GROVE, new[] { typeof(ClientGrove) } },
        { POOLING_NAME.ANGEL, new[] { typeof(ClientAngel) } },
        { POOLING_NAME.AXE, new[] { typeof(ClientAxe) } },
        { POOLING_NAME.BEAST, new[] { typeof(ClientBeast) } },
        { POOLING_NAME.RIDER, new[] { typeof(ClientRider) } },
        { POOLING_NAME.SHAMAN, new[] { typeof(ClientShaman) } },
        { POOLING_NAME.SPEARMAN, new[] { typeof(ClientSpearman) } },
        { POOLING_NAME.HORDE, new[] { typeof(ClientHorde) } },
        { POOLING_NAME.WINGS_RIDER, new[] { typeof(ClientWingsRider) } },
        { POOLING_NAME.FLETCHER, new[] { typeof(ClientFletcher) } },
        { POOLING_NAME.SKELETON, new[] { typeof(ClientSkeleton) } },
        { POOLING_NAME.NECROMANCER, new[] { typeof(ClientNecromancer) } },
        { POOLING_NAME.NECROMANCER_MINION, new[] { typeof(ClientNecromancerMinion) } },
        { POOLING_NAME.DRAGON, new[] { typeof(ClientDragon) } },
        { POOLING_NAME.BOMB_BAT, new[] { typeof(ClientBombBat) } },
        { POOLING_NAME.BOMB_SHIP, new[] { typeof(ClientBombShip) } },
        { POOLING_NAME.BOMB_SHIP_MINION, new[] { typeof(ClientBombShipMinion) } },
    };

    // Pooled projectiles and effects by bare name (side ones with _BLUE/_RED) -> components.
    static readonly Dictionary<string, Type[]> Pooled = new Dictionary<string, Type[]>
    {
        { POOLING_NAME.BOWMAN_ARROW, new[] { typeof(ClientArrow) } },
        { "Prefabs/Miscs/Arrow", new[] { typeof(ClientArrow) } },
        { POOLING_NAME.PRIEST_ATTACK_EFFECT, new[] { typeof(ClientPriestAttackEff) } },
        { POOLING_NAME.BALLOON_BOOM, new[] { typeof(ClientBalloonBomb) } },
        { POOLING_NAME.BALLOON_BOOM_EXPLOSION, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.BALLOON_EXPLOSION, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.CENTAURUS_WINDCUTTER + "_BLUE", new[] { typeof(SkeletonAnimation) } },
        { POOLING_NAME.CENTAURUS_WINDCUTTER + "_RED", new[] { typeof(SkeletonAnimation) } },
        { POOLING_NAME.DRUID_MAGIC, new[] { typeof(ClientDruidMagic) } },
        { POOLING_NAME.DRUID_ROPE + "_BLUE", new[] { typeof(DruidMagicRope) } },
        { POOLING_NAME.DRUID_ROPE + "_RED", new[] { typeof(DruidMagicRope) } },
        { "Prefabs/Miscs/Blue/DruidMagicRope", new[] { typeof(DruidMagicRope) } },
        { "Prefabs/Miscs/Red/DruidMagicRope", new[] { typeof(DruidMagicRope) } },
        { POOLING_NAME.HUNTRESS_ARROW + "_BLUE", new[] { typeof(ClientHuntressArrow) } },
        { POOLING_NAME.HUNTRESS_ARROW + "_RED", new[] { typeof(ClientHuntressArrow) } },
        { POOLING_NAME.SHAMAN_MAGIC, new[] { typeof(ClientShamanAttackEff) } },
        { POOLING_NAME.SHAMAN_ATTACK_DOWN, new[] { typeof(SkeletonAnimation) } },
        { "Prefabs/Effects/Spines/" + BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME, new[] { typeof(SkeletonAnimation) } },
        { POOLING_NAME.SPEARMAN_AXE_THROWER_WINDCUTTER, new[] { typeof(ClientThrowerAxeWindCutter) } },
        { POOLING_NAME.FLETCHER_ARROW, new[] { typeof(ClientFetcherArrow) } },
        { POOLING_NAME.FLETCHER_ARROW_FLAME, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.FLETCHER_FLAME_ON_ARROW, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.NECROMANCER_SIGIL + "_BLUE", new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.NECROMANCER_SIGIL + "_RED", new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.DRAGON_BREATH_AIR_EXPLOSION, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.DRAGON_BULLET_EFFECT, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.ANGEL_ATTACK_EFFECT + "_BLUE", new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.ANGEL_ATTACK_EFFECT + "_RED", new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.BOMB_SHIP_LASER_EXPLOSION, new[] { typeof(ParticleSystem) } },
        { POOLING_NAME.BOMB_SLOW_EFFECT, new Type[0] },
        { "Prefabs/Effects/" + BUFF_EFFECT_PREFAB_NAME.SLOW_DOWN_DEBUFF_NAME, new Type[0] },
        { POOLING_NAME.HORDE_HARPOON, new[] { typeof(ClientSpearmanHarpoon) } },
    };
    #endregion
}

/// <summary>
/// What a battle card gets from the scene besides its script: its place in the deploy bar (the
/// home cards along the bottom of the screen, the enemy's along the top, left to right) and the
/// EventTrigger that calls GUISlot.OnTouchSlot when a finger goes down on the card.
/// </summary>
public class CardTouchTrigger : MonoBehaviour
{
    public const float FIRST_X = 430f, STEP_X = 150f, HOME_Y = 90f, ENEMY_Y = 660f, WIDTH = 130f, HEIGHT = 170f;

    private GUISlot _Slot;

    private void Start()
    {
        _Slot = GetComponent<GUISlot>();
        bool isHomeBar = GUIController.Instance != null && GUIController.Instance.EquippedSlots[0] == _Slot.SlotManager;
        transform.position = new Vector3(FIRST_X + transform.GetSiblingIndex() * STEP_X, isHomeBar ? HOME_Y : ENEMY_Y, 0);
        _Slot.ContentPnl.sizeDelta = new Vector2(WIDTH, HEIGHT);
    }

    private void Update()
    {
        if (_Slot == null || _Slot.ContentPnl.parent != transform) return;
        var corners = new Vector3[4];
        _Slot.ContentPnl.GetWorldCorners(corners);
        foreach (Touch touch in Input.touches)
            if (touch.phase == TouchPhase.Began && touch.position.x >= corners[0].x && touch.position.x <= corners[2].x
                && touch.position.y >= corners[0].y && touch.position.y <= corners[2].y)
            {
                _Slot.OnTouchSlot();
                return;
            }
    }
}
