/*
 * Collects per-unit battle statistics for both sides. Initialize builds one record per slot for
 * the player and the enemy, each with its level-1 design cost. The Statistic methods then add
 * deploys, kills, building damage and energy to the first record whose race and class match.
 * SetEndBattleData stores the result summary, and GetFullStatisticData packs everything into a
 * StatisticsInformation. Initialize must run before any Statistic call, because the arrays are
 * null until then.
 */
using System;
using UnityEngine;

public class StatisticsController : PineGameObject
{
    public static StatisticsController Instance;
    /// <summary>
    /// Index i here and in EnemyUnitStatistics comes from the i-th entry of the arrays passed to
    /// Initialize.
    /// </summary>
    public UnitStatisticsInformation[] PlayerUnitStatistics;
    public UnitStatisticsInformation[] EnemyUnitStatistics;

    public string PlayerName { get; private set; }
    public string EnemyName { get; private set; }
    public float BattleDuration { get; private set; }
    public int PlayerScore { get; private set; }
    public int EnemyScore { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<StatisticsController>(ref Instance);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Initializes the statistical information.
    /// </summary>
    /// <param name="PlayerSoldiers">Player soldiers.</param>
    /// <param name="enemySoldiers">Enemy soldiers.</param>
    public void Initialize(CharacterSoldierKind[] PlayerSoldiers, CharacterSoldierKind[] enemySoldiers)
    {
		// Both arrays are sized from the player list. enemySoldiers must have at least as many
		// entries or the loop throws IndexOutOfRangeException, and any extra enemy entries are
		// ignored.
		int count = PlayerSoldiers.Length;
        PlayerUnitStatistics = new UnitStatisticsInformation[count];
        EnemyUnitStatistics = new UnitStatisticsInformation[count];

        for (int i = 0; i < count; i++)
        {
			CharacterSoldierKind kind = PlayerSoldiers[i];
            UnitStatisticsInformation playerUnit = new UnitStatisticsInformation();
            playerUnit.Kind = PlayerSoldiers[i];
            // Cost is always read at level 1.
            playerUnit.Cost = DesignHelper.GetDesignSoldierData(kind.SoldierRace, kind.SoldierClass, 1).Cost;
            PlayerUnitStatistics[i] = playerUnit;

            CharacterSoldierKind kind1 = enemySoldiers[i];
            UnitStatisticsInformation enemyUnit = new UnitStatisticsInformation();
            enemyUnit.Kind = enemySoldiers[i];
            enemyUnit.Cost = DesignHelper.GetDesignSoldierData(kind1.SoldierRace, kind1.SoldierClass, 1).Cost;
            EnemyUnitStatistics[i] = enemyUnit;
        }
    }

	/// <summary>
	/// Gives the same result as the other overload, built from parallel arrays. Entry i of the
	/// race, class and skin arrays forms one unit, so every array must be at least as long as
	/// playerSoldierRaces.
	/// </summary>
	public void Initialize(SOLDIER_RACE[] playerSoldierRaces, SOLDIER_CLASS[] playerSoldierClasses, SOLDIER_SKIN_TYPE[] playerSoldierSkins, SOLDIER_RACE[] enemySoldierRaces, SOLDIER_CLASS[] enemySoldierClasses, SOLDIER_SKIN_TYPE[] enemySoldierSkins)
	{
        var count = playerSoldierRaces.Length;

        PlayerUnitStatistics = new UnitStatisticsInformation[count];
		EnemyUnitStatistics = new UnitStatisticsInformation[count];

		for (int i = 0; i < count; i++)
		{
			UnitStatisticsInformation playerUnit = new UnitStatisticsInformation();
			// A new kind is built here so the skin can be set on it without touching any object
			// the caller owns.
			playerUnit.Kind = new CharacterSoldierKind(playerSoldierRaces[i], playerSoldierClasses[i]);
            playerUnit.Kind.SoldierSkinType = playerSoldierSkins[i];
            playerUnit.Cost = DesignHelper.GetDesignSoldierData(playerSoldierRaces[i], playerSoldierClasses[i], 1).Cost;
			PlayerUnitStatistics[i] = playerUnit;

			UnitStatisticsInformation enemyUnit = new UnitStatisticsInformation();
			enemyUnit.Kind = new CharacterSoldierKind(enemySoldierRaces[i], enemySoldierClasses[i]);
            enemyUnit.Kind.SoldierSkinType = enemySoldierSkins[i];
            enemyUnit.Cost = DesignHelper.GetDesignSoldierData(enemySoldierRaces[i], enemySoldierClasses[i], 1).Cost;
			EnemyUnitStatistics[i] = enemyUnit;
		}
	}

    /// <summary>
    /// Adds count to the deployed total of the first record that matches both race and class on the
    /// chosen side. If no record matches, the call is silently dropped, and a second record with
    /// the same pair never receives anything.
    /// </summary>
    public void StatisticDeploy(int count, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isPlayer)
    {
        if (isPlayer)
        {
            int c = PlayerUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (PlayerUnitStatistics[i].Kind.SoldierRace == soldierRace && PlayerUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    PlayerUnitStatistics[i].DeployedNumber += count;
                    break;
                }
            }
        }
        else
        {
            int c = EnemyUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (EnemyUnitStatistics[i].Kind.SoldierRace == soldierRace && EnemyUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    EnemyUnitStatistics[i].DeployedNumber += count;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same first-match race and class lookup as StatisticDeploy, adding count to
    /// KillEnemyNumber. GetBestUnitStatistic later ranks units by this field.
    /// </summary>
    public void StatisticKill(int count, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isPlayer)
    {
        if (isPlayer)
        {
            int c = PlayerUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (PlayerUnitStatistics[i].Kind.SoldierRace == soldierRace && PlayerUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    PlayerUnitStatistics[i].KillEnemyNumber += count;
                    break;
                }
            }
        }
        else
        {
            int c = EnemyUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (EnemyUnitStatistics[i].Kind.SoldierRace == soldierRace && EnemyUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    EnemyUnitStatistics[i].KillEnemyNumber += count;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// damage is an int but accumulates into the float DMGBuilding through implicit conversion.
    /// </summary>
    public void StatisticDmgBuilding(int damage, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isPlayer)
    {
        if (isPlayer)
        {
            int c = PlayerUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (PlayerUnitStatistics[i].Kind.SoldierRace == soldierRace && PlayerUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    PlayerUnitStatistics[i].DMGBuilding += damage;
                    break;
                }
            }
        }
        else
        {
            int c = EnemyUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (EnemyUnitStatistics[i].Kind.SoldierRace == soldierRace && EnemyUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    EnemyUnitStatistics[i].DMGBuilding += damage;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same lookup again, summing energy into TotalEnergy.
    /// </summary>
    public void StatisticTotalEnergy(float energy, SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isPlayer)
    {
        if (isPlayer)
        {
            int c = PlayerUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (PlayerUnitStatistics[i].Kind.SoldierRace == soldierRace && PlayerUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    PlayerUnitStatistics[i].TotalEnergy += energy;
                    break;
                }
            }
        }
        else
        {
            int c = EnemyUnitStatistics.Length;
            for (int i = 0; i < c; i++)
            {
                if (EnemyUnitStatistics[i].Kind.SoldierRace == soldierRace && EnemyUnitStatistics[i].Kind.SoldierClass == soldierClass)
                {
                    EnemyUnitStatistics[i].TotalEnergy += energy;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only stores the values and never reads the unit arrays, so it can be called before or after
    /// the Statistic updates.
    /// </summary>
    public void SetEndBattleData(string playerName, string enemyName, int playerScore, int enemyScore, float battleDuration)
    {
        PlayerName = playerName;
        EnemyName = enemyName;
        BattleDuration = battleDuration;
        PlayerScore = playerScore;
        EnemyScore = enemyScore;
    }

    /// <summary>
    /// The returned object holds references to the live arrays, not copies, so later Statistic
    /// calls still change what it shows.
    /// </summary>
    public StatisticsInformation GetFullStatisticData()
    {
        StatisticsInformation statisticInfo = new StatisticsInformation();
        statisticInfo.PlayerName = PlayerName;
        statisticInfo.EnemyName = EnemyName;
        statisticInfo.BattleDuration = BattleDuration;
        statisticInfo.PlayerScore = PlayerScore;
        statisticInfo.EnemyScore = EnemyScore;
        statisticInfo.PlayerUnitStatistics = PlayerUnitStatistics;
        statisticInfo.EnemyUnitStatistics = EnemyUnitStatistics;

        return statisticInfo;
    }

    public UnitStatisticsInformation GetPlayerBestUnitStatistic()
    {
        return GetBestUnitStatistic(PlayerUnitStatistics);
    }

    public UnitStatisticsInformation FindPlayerUnitStatistic(SOLDIER_CLASS unitClass)
    {
        return FindUnitStatistic(unitClass, PlayerUnitStatistics);
    }

    /// <summary>
    /// Picks the record with the most KillEnemyNumber by scanning from index 1. The strict
    /// less-than keeps the earlier record on ties, so kills of 3, 5, 5 give index 1. An empty array
    /// throws, since element 0 is always read.
    /// </summary>
    private UnitStatisticsInformation GetBestUnitStatistic(UnitStatisticsInformation[] unitStatisticInfoList)
    {
        int bestUnitInfo = 0;
        int c = unitStatisticInfoList.Length;
        for (int i = 1; i < c; i++)
        {
            if (unitStatisticInfoList[bestUnitInfo].KillEnemyNumber < unitStatisticInfoList[i].KillEnemyNumber)
            {
                bestUnitInfo = i;
            }
        }
        return unitStatisticInfoList[bestUnitInfo];
    }
    /// <summary>
    /// Matches on class alone, ignoring race, and returns the first hit or null when no record has
    /// that class.
    /// </summary>
    private UnitStatisticsInformation FindUnitStatistic(SOLDIER_CLASS unitClass, UnitStatisticsInformation[] unitStatisticInfoList)
    {
        UnitStatisticsInformation unitStatisticsInformation = null;
        int c = unitStatisticInfoList.Length;
        for (int i = 0; i < c; i++)
        {
            if (unitStatisticInfoList[i].Kind.SoldierClass == unitClass)
            {
                unitStatisticsInformation = unitStatisticInfoList[i];
                break;
            }
        }
        return unitStatisticsInformation;
    }
}

/// <summary>
/// Holds one unit's running totals for a battle. Kind defaults to NONE race and class until
/// Initialize replaces it.
/// </summary>
[System.Serializable]
public class UnitStatisticsInformation
{
    public CharacterSoldierKind Kind;
    public int Cost;
    public int DeployedNumber;
    public int KillEnemyNumber;
    public float DMGBuilding;
    public float TotalEnergy;

    public UnitStatisticsInformation()
    {
        Kind = new CharacterSoldierKind(SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
    }
}

/// <summary>
/// Snapshot that GetFullStatisticData fills with the summary fields and both unit arrays.
/// </summary>
[System.Serializable]
public class StatisticsInformation : SaveGame
{
    public string PlayerName;
    public string EnemyName;
    public float BattleDuration;
    public int PlayerScore;
    public int EnemyScore;
    public UnitStatisticsInformation[] PlayerUnitStatistics;
    public UnitStatisticsInformation[] EnemyUnitStatistics;
}
