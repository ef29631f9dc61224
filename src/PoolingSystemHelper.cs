/*
 * Maps soldier classes and army sides to pool names and wraps the PoolingSystem singleton.
 * SetUpPoolingSystem collects names for the blue and red armies, registers them, then generates
 * pooled items and unloads unneeded ones. A unit's own prefab name is its POOLING_NAME constant
 * joined by PineUtil.CreateStrings with "_BLUE" for the home side or "_RED" otherwise. Many
 * projectiles and effects use the bare constant and are shared by both sides.
 * GetSoldierObjectFromPool and GetGameObjectFromPool take items out and activate them, and
 * ReturnToPool hands them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystemHelper : PineGameObject
{
    /// <summary>
    /// Set through CreateSingleton in Awake and cleared in OnDestroy, so it is null before the
    /// helper wakes and after it is destroyed.
    /// </summary>
    public static PoolingSystemHelper Instance;

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton(ref Instance);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Need to call for create a specific pooling to optimize the game
    /// </summary>
    public void SetUpPoolingSystem(SOLDIER_RACE[] blueRaces, SOLDIER_CLASS[] blueClasses, SOLDIER_RACE[] redRaces, SOLDIER_CLASS[] redClasses)
    {
        // Blue names come first, then red, and nothing is deduplicated. For example, BOW_MAN on
        // both sides lists "Arrow" twice, and PoolingSystem.SetUpPooling decides how repeats are
        // treated.
        List<string> prefabFilePathList = new List<string>();
        prefabFilePathList.AddRange(GetEquipmentUnitPrefabName(blueRaces, blueClasses, true));
        prefabFilePathList.AddRange(GetEquipmentUnitPrefabName(redRaces, redClasses, false));

        // Names are registered before GeneratePooledItems creates objects for them;
        // UnloadUselessPoolObject runs once the new set is in place.
        PoolingSystem.Instance.SetUpPooling(prefabFilePathList.ToArray());

        PoolingSystem.Instance.GeneratePooledItems();
        PoolingSystem.Instance.UnloadUselessPoolObject();
    }

    public string GetPoolingString(string pooledObjectName, bool needAffix = false, bool isHome = false)
    {
        // With needAffix false the name comes back unchanged and isHome is ignored. With needAffix
        // true, the same "_BLUE" or "_RED" suffix that GetPrefabNameForUnit uses is added.
        string result = string.Empty;
        if (needAffix)
        {
            if (isHome)
            {
                result = PineUtil.CreateStrings(pooledObjectName, "_BLUE");
            }
            else
            {
                result = PineUtil.CreateStrings(pooledObjectName, "_RED");
            }
        }
        else
        {
            result = pooledObjectName;
        }
        return result;
    }

    public void ReturnToPool(GameObject go)
    {
        // Pooled objects leave through PoolingSystemExtensions.DestroyAPS rather than through
        // Object.Destroy.
        PoolingSystemExtensions.DestroyAPS(go);
    }

    public GameObject GetGameObjectFromPool(string nameID)
    {
        // nameID must be a full pool name as built by GetPrefabNameForUnit or GetPoolingString,
        // side suffix included. A null result is logged with the requested name.
        GameObject obj = PoolingSystem.Instance.GetPooledItem(nameID);
        if (obj == null)
        {
            Debug.Log("<>----Pooling Error Get Game Object: " + nameID);
        }
        obj.SetActive(true);
        return obj;
    }

    public ClientSoldier GetSoldierObjectFromPool(SOLDIER_CLASS sClass, bool isHome)
    {
        // Every branch of GetPrefabNameForUnit puts the unit's own prefab first, so index 0 is the
        // soldier itself. A class with no branch yields an empty list, and this index then throws
        // ArgumentOutOfRangeException.
        List<string> namePool = GetPrefabNameForUnit(sClass, isHome);
        var obj = GetGameObjectFromPool(namePool[0]);
        obj.SetActive(true);
        // Unity's GetComponent returns null when the pooled object carries no ClientSoldier.
        return obj.GetComponent<ClientSoldier>();
    }

    private List<string> GetEquipmentUnitPrefabName(SOLDIER_RACE[] races, SOLDIER_CLASS[] classes, bool isHome)
    {
        List<string> pools = new List<string>();
        // The loop length comes from races, but only classes[i] is read, so classes needs at least
        // races.Length entries. Any classes beyond that count are ignored.
        for (int i = 0; i < races.Length; i++)
        {
            List<string> names = GetPrefabNameForUnit(classes[i], isHome);
            pools.AddRange(names);
        }
        return pools;
    }

    private List<string> GetStuffPrefabName()
    {
        List<string> pools = new List<string>();
        return pools;
    }

    /// <summary>
    /// Builds the pool names a class needs: the unit's side-suffixed prefab first, then its
    /// projectiles, effects and summons. These are side-suffixed where they differ per army and
    /// bare where both armies share them. Classes without a branch get an empty list.
    /// </summary>
    public List<string> GetPrefabNameForUnit(SOLDIER_CLASS sClass, bool isHome)
    {
        var prefabNames = new List<string>();
        // isHome true selects the blue side.
        var side = isHome ? "_BLUE" : "_RED";
        if (sClass == SOLDIER_CLASS.BOW_MAN)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BOWMAN, side));
            // Bowman arrows are bare, so both armies draw from one "Arrow" pool.
            prefabNames.Add(POOLING_NAME.BOWMAN_ARROW);
        }
        else if (sClass == SOLDIER_CLASS.SWORDMAN)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.SWORDMAN, side));
        }
        else if (sClass == SOLDIER_CLASS.GUNNER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.GUNNER, side));
        }
        else if (sClass == SOLDIER_CLASS.CAVALRY)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.CAVALRY, side));
        }
        else if (sClass == SOLDIER_CLASS.GIANT)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.GIANT, side));
        }
        else if (sClass == SOLDIER_CLASS.LANCER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.LANCER, side));
        }
        else if (sClass == SOLDIER_CLASS.BALLOON)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BALLOON, side));
            // The balloon's three extras are shared by both sides. BALLOON_BOOM_EXPLOSION holds
            // the same string as DRAGON_BREATH_EXPLOSION, so balloons and dragons list the same
            // explosion name.
            prefabNames.Add(POOLING_NAME.BALLOON_EXPLOSION);
            prefabNames.Add(POOLING_NAME.BALLOON_BOOM);
            prefabNames.Add(POOLING_NAME.BALLOON_BOOM_EXPLOSION);
        }
        else if (sClass == SOLDIER_CLASS.GLADIATOR)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.GLADIATOR, side));
        }
        else if (sClass == SOLDIER_CLASS.PRIEST)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.PRIEST, side));
            // The priest's attack effect is one pool shared by both armies.
            prefabNames.Add(POOLING_NAME.PRIEST_ATTACK_EFFECT);
        }
        else if (sClass == SOLDIER_CLASS.CENTAURUS)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.CENTAURUS, side));
            // The windcutter slash is side-suffixed, unlike the bowman's arrow.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.CENTAURUS_WINDCUTTER, side));
        }
        else if (sClass == SOLDIER_CLASS.HUNTRESS)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.HUNTRESS, side));
            // The huntress arrow is also pooled per side.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.HUNTRESS_ARROW, side));
        }
        else if (sClass == SOLDIER_CLASS.DRUID)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.DRUID, side));
            // The druid's magic is shared, while its rope is pooled per side like the druid
            // itself.
            prefabNames.Add(POOLING_NAME.DRUID_MAGIC);
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.DRUID_ROPE, side));
        }
        else if (sClass == SOLDIER_CLASS.TREANT)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.TREANT, side));
            // A treant also pulls in its minion for the same side, while TREANT_MINION on its own
            // lists only the minion.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.TREANT_MINION, side));
        }
        else if (sClass == SOLDIER_CLASS.TREANT_MINION)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.TREANT_MINION, side));
        }
        else if (sClass == SOLDIER_CLASS.GROVE)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.GROVE, side));
        }
        else if (sClass == SOLDIER_CLASS.ANGEL)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.ANGEL, side));
            // The angel's attack effect is per side.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.ANGEL_ATTACK_EFFECT, side));
        }
        else if (sClass == SOLDIER_CLASS.AXE)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.AXE, side));
        }
        else if (sClass == SOLDIER_CLASS.BEAST)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BEAST, side));
        }
        else if (sClass == SOLDIER_CLASS.RIDER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.RIDER, side));
        }
        else if (sClass == SOLDIER_CLASS.SHAMAN)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.SHAMAN, side));
            // Both shaman extras are shared by the two armies.
            prefabNames.Add(POOLING_NAME.SHAMAN_MAGIC);
            prefabNames.Add(POOLING_NAME.SHAMAN_ATTACK_DOWN);
        }
        else if (sClass == SOLDIER_CLASS.SPEARMAN)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.SPEARMAN, side));
            // The spearman's thrown axe is one shared pool.
            prefabNames.Add(POOLING_NAME.SPEARMAN_AXE_THROWER_WINDCUTTER);
        }
        else if (sClass == SOLDIER_CLASS.HORDE)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.HORDE, side));
            // HORDE_HARPOON holds the same string as WINGS_RIDER_HARPOON, so hordes and wings
            // riders list the same harpoon name.
            prefabNames.Add(POOLING_NAME.HORDE_HARPOON);
        }
        else if (sClass == SOLDIER_CLASS.WINGS_RIDER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.WINGS_RIDER, side));
            prefabNames.Add(POOLING_NAME.WINGS_RIDER_HARPOON);
        }
        else if (sClass == SOLDIER_CLASS.FLETCHER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.FLETCHER, side));
            // The fletcher's three arrow and flame effects are shared by both sides.
            prefabNames.Add(POOLING_NAME.FLETCHER_ARROW);
            prefabNames.Add(POOLING_NAME.FLETCHER_FLAME_ON_ARROW);
            prefabNames.Add(POOLING_NAME.FLETCHER_ARROW_FLAME);
        }
        else if (sClass == SOLDIER_CLASS.NECROMANCER)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.NECROMANCER, side));
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.NECROMANCER, side));
            // The sigil and the summoned minion are side-suffixed, so each army's necromancer
            // draws its own minions.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.NECROMANCER_SIGIL, side));
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.NECROMANCER_MINION, side));
        }
        else if (sClass == SOLDIER_CLASS.NECROMANCER_MINION)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.NECROMANCER_MINION, side));
        }
        else if (sClass == SOLDIER_CLASS.SKELETON)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.SKELETON, side));
        }
        else if (sClass == SOLDIER_CLASS.DRAGON)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.DRAGON, side));
            // The dragon's three breath and bullet effects are shared by both sides.
            prefabNames.Add(POOLING_NAME.DRAGON_BREATH_EXPLOSION);
            prefabNames.Add(POOLING_NAME.DRAGON_BREATH_AIR_EXPLOSION);
            prefabNames.Add(POOLING_NAME.DRAGON_BULLET_EFFECT);
        }
        else if (sClass == SOLDIER_CLASS.BOMB_BAT)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BOMB_BAT, side));
            // BOMB_BAT_DEATH_EXPLOSION holds the same string as both BOMB_SHIP explosion names, so
            // bomb bats, bomb ships and ship minions share one explosion name. BOMB_SLOW_EFFECT is
            // also common to all three.
            prefabNames.Add(POOLING_NAME.BOMB_BAT_DEATH_EXPLOSION);
            prefabNames.Add(POOLING_NAME.BOMB_SLOW_EFFECT);
        }
        else if (sClass == SOLDIER_CLASS.BOMB_SHIP)
        {
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BOMB_SHIP, side));
            // A bomb ship also lists its minion for the same side. Its laser and death explosions
            // resolve to one string, so that name appears twice in this list.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BOMB_SHIP_MINION, side));
            prefabNames.Add(POOLING_NAME.BOMB_SHIP_LASER_EXPLOSION);
            prefabNames.Add(POOLING_NAME.BOMB_SHIP_DEATH_EXPLOSION);
            prefabNames.Add(POOLING_NAME.BOMB_SLOW_EFFECT);
        }
        else if (sClass == SOLDIER_CLASS.BOMB_SHIP_MINION)
        {
            // A ship minion on its own lists the same extras as a bomb bat.
            prefabNames.Add(PineUtil.CreateStrings(POOLING_NAME.BOMB_SHIP_MINION, side));
            prefabNames.Add(POOLING_NAME.BOMB_BAT_DEATH_EXPLOSION);
            prefabNames.Add(POOLING_NAME.BOMB_SLOW_EFFECT);
        }
        // Reached with an empty list when no branch matched.
        return prefabNames;
    }
}

//This contain all name constant that will serve for pooling system
public static class POOLING_NAME
{
    /// <summary>
    /// Base names. Unit names get a side suffix where GetPrefabNameForUnit adds one, and several
    /// effect constants below share a string, so they resolve to the same pool name.
    /// </summary>
    public readonly static string BOWMAN =                          "Bowman";
    public readonly static string SWORDMAN =                        "Swordman";
    public readonly static string GUNNER =                          "Gunner";
    public readonly static string CAVALRY =                         "Cavalry";
    public readonly static string GIANT =                           "Giant";
    public readonly static string LANCER =                          "Lancer";
    public readonly static string PRIEST =                          "Priest";
    public readonly static string BALLOON =                         "Balloon";
    public readonly static string GLADIATOR =                       "Gladiator";
    public readonly static string CENTAURUS =                       "Centaurus";
    public readonly static string DRUID =                           "Druid";
    public readonly static string HUNTRESS =                        "Huntress";
    public readonly static string TREANT =                          "Treant";
    public readonly static string TREANT_MINION =                   "TreantMinion";
    public readonly static string GROVE =                           "Grove";
    public readonly static string ANGEL =                           "Angel";
    public readonly static string AXE =                             "Axe";
    public readonly static string BEAST =                           "Beast";
    public readonly static string RIDER =                           "Rider";
    public readonly static string SHAMAN =                          "Shaman";
    public readonly static string SPEARMAN =                        "Spearman";
    public readonly static string HORDE =                           "Horde";
    public readonly static string WINGS_RIDER =                     "WingsRider";
    public readonly static string FLETCHER =                        "Fletcher";
    public readonly static string SKELETON =                        "Skeleton";
    public readonly static string NECROMANCER =                     "Necromancer";
    public readonly static string NECROMANCER_MINION =              "NecromancerMinion";
    public readonly static string DRAGON =                          "Dragon";
    public readonly static string BOMB_BAT =                        "BombBat";
    public readonly static string BOMB_SHIP =                       "BombShip";
    public readonly static string BOMB_SHIP_MINION =                "BombShipMinion";
    public readonly static string SOLDIER_HEALTH =                  "HealthSoldierBar";
    public readonly static string BOWMAN_ARROW =                    "Arrow";
    public readonly static string PRIEST_ATTACK_EFFECT =            "PriestAttackEff";
    public readonly static string BALLOON_BOOM =                    "Bomb";
    public readonly static string BALLOON_BOOM_EXPLOSION =          "castle_shot_explosion";
    public readonly static string BALLOON_EXPLOSION =               "balloon_explosion";
    public readonly static string CENTAURUS_WINDCUTTER =            "WinCutterSlash";
    public readonly static string DRUID_MAGIC =                     "DruidMagic";
    public readonly static string DRUID_ROPE =                      "DruidMagicRope";
    public readonly static string HUNTRESS_ARROW =                  "HuntressArrow";
    public readonly static string SHAMAN_MAGIC =                    "ShamanAttackEff";
    public readonly static string SHAMAN_ATTACK_DOWN =              "AttackDownBuffAvatar";
    public readonly static string SPEARMAN_AXE_THROWER_WINDCUTTER = "ThrowerAxeWithIllusion";
    public readonly static string FLETCHER_ARROW =                  "FletcherArrow";
    public readonly static string FLETCHER_ARROW_FLAME =            "FletcherFireArrow";
    public readonly static string FLETCHER_FLAME_ON_ARROW =         "FletcherFlameOnBow";
    public readonly static string NECROMANCER_SIGIL =               "NecomancerSummonEff";
    /// <summary>
    /// Same string as BALLOON_BOOM_EXPLOSION.
    /// </summary>
    public readonly static string DRAGON_BREATH_EXPLOSION =         "castle_shot_explosion";
    public readonly static string DRAGON_BREATH_AIR_EXPLOSION =     "DragonFireBulletExplosion";
    public readonly static string DRAGON_BULLET_EFFECT =            "DragonFireBullet";
    public readonly static string ANGEL_ATTACK_EFFECT =             "AngelAttackEff";
    /// <summary>
    /// This and the next two constants hold one string, so all three point at the same pool name.
    /// </summary>
    public readonly static string BOMB_SHIP_LASER_EXPLOSION =       "BombShipEMPExplosion";
    public readonly static string BOMB_SHIP_DEATH_EXPLOSION =       "BombShipEMPExplosion";
    public readonly static string BOMB_BAT_DEATH_EXPLOSION =        "BombShipEMPExplosion";
    public readonly static string BOMB_SLOW_EFFECT =                "BombSlowEffect";
    public readonly static string HORDE_HARPOON =                   "HarpoonSmall";
    /// <summary>
    /// Same string as HORDE_HARPOON.
    /// </summary>
    public readonly static string WINGS_RIDER_HARPOON =             "HarpoonSmall";
}
