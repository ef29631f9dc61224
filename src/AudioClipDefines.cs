/*
 * Holds the game's audio clips, assigned in the Inspector: music tracks, an attack and a death
 * sound per unit, ability effect sounds and general game-flow and interface sounds. Awake hands
 * the static Instance to CreateSingleton, and other code then reads clips straight from the fields
 * of that one instance instead of loading them itself.
 */
using UnityEngine;
using IxriLio.PinePlugIn.StoreManager;
using IxriLio.Data;

public class AudioClipDefines : PineGameObject
{
    #region Constants definitions
    /// <summary>
    /// Starts as null and is passed by reference to CreateSingleton in Awake, so reading clips
    /// through it before this object's Awake has run finds nothing.
    /// </summary>
    public static AudioClipDefines Instance;

    [Header("Musics")]
    public AudioClip BG_INGAME_LEVEL_1;
    public AudioClip BG_INGAME_LEVEL_2;
    public AudioClip BG_INGAME_LEVEL_3;
    public AudioClip BG_INGAME_LOADING;
    public AudioClip BG_INGAME_MAIN_MENU;

    [Header("Basic Soldier ATK Sounds")]
    public AudioClip ATK_SWORDMAN;
    public AudioClip ATK_GUNNER;
    public AudioClip ATK_GIANT;
    public AudioClip ATK_CAVALRY;
    public AudioClip ATK_WIZARD_SORCERESS;
    public AudioClip ATK_LANCER;
    public AudioClip ATK_BALLOON;
    public AudioClip ATK_INFANTRY;
    public AudioClip ATK_HUNTRESS;
    public AudioClip ATK_DRUID;
    public AudioClip ATK_CENTAUR;
    public AudioClip ATK_TREANT;
    public AudioClip ATK_TREANT_MINION;
    public AudioClip ATK_BUSH;
    public AudioClip ATK_GUARDIAN;
    public AudioClip ATK_BEAST;
    public AudioClip ATK_AXE_THROWER;
    public AudioClip ATK_SHAMAN;
    public AudioClip ATK_RIDER;
    public AudioClip ATK_AXE;
    public AudioClip ATK_GOBLINS;
    public AudioClip ATK_WIND_RIDER;
    public AudioClip ATK_SKELETON_ARMY;
    public AudioClip ATK_BONE_ARCHER;
    public AudioClip ATK_SUMMONER;
    public AudioClip ATK_DARK_WINGS;
    public AudioClip ATK_BOOM_BAT;
    public AudioClip ATK_BOOM_SHIP;
    public AudioClip ATK_BOOM_SHIP_MINION;
    public AudioClip ATK_SUMMONER_MINION;

    /// <summary>
    /// Death clips, matching the attack group one for one, from the swordman through to the
    /// summoner minion.
    /// </summary>
    [Header("Basic Soldier ATK Sounds")]
    public AudioClip DIE_SWORDMAN;
    public AudioClip DIE_GUNNER;
    public AudioClip DIE_GIANT;
    public AudioClip DIE_CAVALRY;
    public AudioClip DIE_WIZARD_SORCERESS;
    public AudioClip DIE_LANCER;
    public AudioClip DIE_BALLOON;
    public AudioClip DIE_INFANTRY;
    public AudioClip DIE_HUNTRESS;
    public AudioClip DIE_DRUID;
    public AudioClip DIE_CENTAUR;
    public AudioClip DIE_TREANT;
    public AudioClip DIE_TREANT_MINION;
    public AudioClip DIE_BUSH;
    public AudioClip DIE_GUARDIAN;
    public AudioClip DIE_BEAST;
    public AudioClip DIE_AXE_THROWER;
    public AudioClip DIE_SHAMAN;
    public AudioClip DIE_RIDER;
    public AudioClip DIE_AXE;
    public AudioClip DIE_GOBLINS;
    public AudioClip DIE_WIND_RIDER;
    public AudioClip DIE_SKELETON_ARMY;
    public AudioClip DIE_BONE_ARCHER;
    public AudioClip DIE_SUMMONER;
    public AudioClip DIE_DARK_WINGS;
    public AudioClip DIE_BOOM_BAT;
    public AudioClip DIE_BOOM_SHIP;
    public AudioClip DIE_BOOM_SHIP_MINION;
    public AudioClip DIE_SUMMONER_MINION;

    [Header("Soldier Effect Sounds")]
    public AudioClip EFFECT_BOMB_BALLOON;
    public AudioClip EFFECT_WIDESPREAD_DAMAGE_PRIEST;
    public AudioClip EFFECT_ROOT_DRUID;
    public AudioClip EFFECT_SUMMON_BUSH_TREANT;
    public AudioClip EFFECT_DAMAGE_REDUCTION_SHAMAN;
    public AudioClip EFFECT_SUMMON_SKELETON_SUMMONER;
    public AudioClip EFFECT_SLOW_ELECTRIC;

    /// <summary>
    /// These game-flow and interface sounds have no Header of their own, so the Inspector lists
    /// them under the unit-effect heading.
    /// </summary>
    public AudioClip EFFECT_UPGRADE;
    public AudioClip EFFECT_WIN_END_BATTLE;
    public AudioClip EFFECT_LOSE_END_BATTLE;
    public AudioClip EFFECT_COLLECT_ACHIEVEMENT;
    public AudioClip EFFECT_COMPLETE_ACHIEVEMENT;
    public AudioClip EFFECT_UNLOCK_NEW_UNIT;
    public AudioClip EFFECT_TAP_ON_BUTTON;
    public AudioClip EFFECT_START_BATTLE;
    public AudioClip EFFECT_DESTROY_TOWER;
    public AudioClip EFFECT_END_BATTLE_CASTLE_MEDAL;
    public AudioClip EFFECT_END_BATTLE_TOWER_MEDAL;
    public AudioClip EFFECT_ENEMY_UPGRADE;
    public AudioClip EFFECT_FIGHT_FIND_MATCH;
    public AudioClip EFFECT_FINDING_MATCH_ENTER_LOADING;
    public AudioClip EFFECT_FIRE;
    public AudioClip EFFECT_TIME_COUTNING;
    public AudioClip EFFECT_SPAWN_TREANT;
    #endregion

    #region Initialize
    protected override void Awake()
    {
        // The base class's Awake runs first, so its setup is done before this object registers
        // itself as the singleton.
        base.Awake();

        this.CreateSingleton<AudioClipDefines>(ref Instance, true);
    }
    #endregion
}
