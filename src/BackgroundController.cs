using UnityEngine;

/// <summary>
/// The battle field's background: the fences with their colliders (parts 0 and 1 the home fence,
/// 2 and 3 the enemy fence, read by the server's pathing and the deploy area), the map ground of
/// each side (GAME_PATH MapGrounds prefabs, the enemy's mirrored on the right half), the weather of
/// the field and the little animals and clouds of BGSpawner.
/// </summary>
public class BackgroundController : PineGameObject
{
    #region VARIABLES
    [Header("Fences")]
    public BoxCollider2D[] FenceParts;
    public BoxCollider2D FenceLeft;
    public BoxCollider2D FenceRight;
    public PillarDamageEffectController LeftFenceDamageEffect;
    public PillarDamageEffectController RightFenceDamageEffect;
    public FenceLevelUp FenceLevelUp_GC;

    [Header("Decoration")]
    public BackgroundSpawner BGSpawner;
    [Tooltip("Distance of each side's ground centre from the middle of the field")]
    public float GroundOffsetX = 3.35f;

    private GameObject _HomeGround;
    private GameObject _EnemyGround;
    private GameObject _Weather;
    private SunShineManager _SunShine;

    public MINI_MAP HomeMapID { get; private set; }
    public MINI_MAP EnemyMapID { get; private set; }
    #endregion

    #region INITIALIZE
    public void Initialize()
    {
        HomeMapID = MINI_MAP.HOLLY;
        EnemyMapID = MINI_MAP.HOLLY;
        if (BGSpawner != null)
        {
            BGSpawner.Initialize();
        }
    }
    #endregion

    #region MAPS
    public void CreateHomeMap(MINI_MAP mapID)
    {
        HomeMapID = mapID;
        _HomeGround = CreateGround(_HomeGround, mapID, true);
    }

    public void CreateEnemyMap(MINI_MAP mapID)
    {
        EnemyMapID = mapID;
        _EnemyGround = CreateGround(_EnemyGround, mapID, false);
    }

    /// <summary>
    /// One weather for the whole field, taken from one of the two maps at random (a map without
    /// weather leaves the other's).
    /// </summary>
    public void CreateWeather(MINI_MAP homeMap, MINI_MAP enemyMap)
    {
        if (_Weather != null)
        {
            Destroy(_Weather);
            _Weather = null;
            _SunShine = null;
        }

        string homePath = GetWeatherPath(homeMap);
        string enemyPath = GetWeatherPath(enemyMap);
        string path = Random.value < 0.5f ? homePath ?? enemyPath : enemyPath ?? homePath;
        if (path == null)
        {
            return;
        }

        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            return;
        }

        _Weather = Instantiate(prefab);
        _Weather.transform.SetParent(C_Transform, false);
        _Weather.transform.localPosition = new Vector3(0, 0, PRE_DEFINE_POSITION.WEATHER_POS_Z);

        _SunShine = _Weather.GetComponent<SunShineManager>();
        if (_SunShine != null)
        {
            _SunShine.Initialize();
        }
        ParticleSystem[] particles = _Weather.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    private GameObject CreateGround(GameObject oldGround, MINI_MAP mapID, bool isHome)
    {
        if (oldGround != null)
        {
            Destroy(oldGround);
        }

        GameObject prefab = Resources.Load<GameObject>(GetGroundPath(mapID));
        if (prefab == null)
        {
            return null;
        }

        GameObject ground = Instantiate(prefab);
        ground.transform.SetParent(C_Transform, false);
        // The enemy half is the home ground turned round.
        ground.transform.localPosition = new Vector3(isHome ? -GroundOffsetX : GroundOffsetX, 0, 0);
        ground.transform.localScale = new Vector3(isHome ? 1 : -1, 1, 1);
        return ground;
    }

    private static string GetGroundPath(MINI_MAP mapID)
    {
        switch (mapID)
        {
            case MINI_MAP.ICE: return GAME_PATH.ICEBERG_PATH;
            case MINI_MAP.SMUG: return GAME_PATH.SMUG_PATH;
            case MINI_MAP.VOLCANO: return GAME_PATH.VOLCANO_PATH;
            default: return GAME_PATH.GRASS_LAND_PATH;
        }
    }

    /// <summary>
    /// Snow on the iceberg, rain on the smug land, sunshine on the grass lands; the volcano has none.
    /// </summary>
    private static string GetWeatherPath(MINI_MAP mapID)
    {
        switch (mapID)
        {
            case MINI_MAP.ICE: return GAME_PATH.WEATHER_SNOW;
            case MINI_MAP.SMUG: return GAME_PATH.WEATHER_RAINNY;
            case MINI_MAP.VOLCANO: return null;
            default: return GAME_PATH.WEATHER_SUNSHINE;
        }
    }
    #endregion

    #region UPDATE
    public void UpdateBackgroundController(float updateTime)
    {
        if (BGSpawner != null)
        {
            BGSpawner.UpdateBackgroundSpawner(updateTime);
        }
        if (_SunShine != null)
        {
            _SunShine.UpdateSunShineManager(updateTime);
        }
    }
    #endregion
}
