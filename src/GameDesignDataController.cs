/*
 * A Unity component that loads game design data through DesignHelper once, when the first instance
 * wakes. Awake points GameDesign at the DesignData/ folder, then loads overall data, four races,
 * language, IAP, treasure and tournament data, in that order. Every load method catches exceptions
 * and logs them with Debug.Log, so one failing resource does not stop the rest. Among the unload
 * methods, only the unit, AI and language ones catch; UnloadOverallData, UnloadIAPData,
 * UnloadTreasureData and UnloadTournament let exceptions reach the caller.
 */
using UnityEngine;

public class GameDesignDataController : PineGameObject {

    public static GameDesignDataController Instance;
    protected override void Awake() {
        base.Awake();

        // Checked before CreateSingleton is called, so the loading below runs only when no
        // instance existed as Awake began; later copies skip it.
        bool isFirst = Instance == null ? true : false;

        CreateSingleton<GameDesignDataController>(ref Instance, true, true);

        if (isFirst)
        {

            // Set before any load call so the path is in place when those calls run.
            GameDesign.Instance.SetPathLoad("DesignData/");

            LoadOverallData();

            // AI design data is not loaded here; LoadAIDesignData has to be called separately.
            LoadUnitDesignData(SOLDIER_RACE.HUMAN, SOLDIER_RACE.ELF, SOLDIER_RACE.ORC, SOLDIER_RACE.UNDEAD);
           
            LoadLanguage();


            LoadIAPData();

            LoadTreasureData();


            LoadTournamentData();
        }
    }

    #region OVERALL DESIGN DATA
    public void LoadOverallData()
    {
        try
        {
            DesignHelper.LoadOverallResource();
        }
        catch (System.Exception ex)
        {
            // Failures are logged with Debug.Log rather than rethrown, so Awake continues with the
            // next load.
            Debug.Log("LOAD OVERALL DATA ERROR: " + ex.Message);
        }
    }

    public void UnloadOverallData()
    {
        // There is no try here, so an exception from this unload propagates to the caller.
        DesignHelper.UnLoadOverallResource();
    }
    #endregion

    #region RACE DESIGN DATA
    public void LoadUnitDesignData(params SOLDIER_RACE[] races)
    {
        // Each race has its own try, so a failing race is logged and the remaining races still
        // load or unload.
        for (int i = 0, length = races.Length; i < length; i++)
        {
            try
            {
                DesignHelper.LoadRaceResource(races[i]);
            }
            catch (System.Exception ex)
            {
                Debug.Log("LOAD RACE FAILED: " + ex.Message);
            }
        }
    }

    public void UnloadUnitDesignData(params SOLDIER_RACE[] races)
    {
        for (int i = 0, length = races.Length; i < length; i++)
        {
            try
            {
                DesignHelper.UnLoadRaceResource(races[i]);
            }
            catch (System.Exception ex)
            {
                Debug.Log("UNLOAD RACE FAILED: " + ex.Message);
            }
        }
    }
    #endregion

    #region AI DESIGN DATA
    public void LoadAIDesignData()
    {
        try
        {
            DesignHelper.LoadAIDesignData();
        }
        catch (System.Exception ex)
        {
            Debug.Log("LOAD AI DESIGN: " + ex.Message);
        }
    }

    public void UnloadAIDesignData()
    {
        try
        {
            DesignHelper.UnloadAIDesignData();
        }
        catch (System.Exception ex)
        {
            Debug.Log("UNLOAD AI DESIGN FAILED: " + ex.Message);
        }
    }
    #endregion

    #region LANGUAGE DESIGN
    public void LoadLanguage()
    {
        try
        {
            DesignHelper.LoadDesignLanguage();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Load Language Design: " + ex.Message);
        }
    }

    public void UnloadLanguage()
    {
        try
        {
            DesignHelper.UnloadDesignLanguage();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Unload Language: " + ex.Message);
        }
    }
    #endregion

    #region IAP DESIGN
    public void LoadIAPData()
    {
        try
        {
            DesignHelper.LoadIAPDesignData();
        }
        catch (System.Exception ex)
        {
            Debug.Log("LOAD IAP DATA ERROR: " + ex.Message);
        }
    }

    public void UnloadIAPData()
    {
        // Unlike LoadIAPData, this call is not wrapped, so exceptions propagate.
        DesignHelper.UnloadIAPDesignData();
    }
    #endregion

    #region TREASURE DESIGN
    public void LoadTreasureData()
    {
        try
        {
            DesignHelper.LoadTreasureDesignData();
        }
        catch (System.Exception ex)
        {
            Debug.Log("LOAD TREASURE DATA ERROR: " + ex.Message);
        }
    }

    public void UnloadTreasureData()
    {
        DesignHelper.UnloadTreasureDesignData();
    }
    #endregion

    #region TOURNAMENT DESIGN
    public void LoadTournamentData()
    {
        try
        {
            DesignHelper.LoadTournamentDesignData();
        }
        catch (System.Exception ex)
        {
            Debug.Log("LOAD TOURNAMENT DATA ERROR" + ex.Message);
        }
    }

    public void UnloadTournament()
    {
        DesignHelper.UnloadTournamentDesignData();
    }
    #endregion
}
