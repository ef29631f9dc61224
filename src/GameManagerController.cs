/*
 * Scene-level hub that holds the battle's subsystem controllers. It initializes them in a fixed
 * order in Start and updates them in a fixed order each frame. It also keeps a list of
 * IFreeGameObject items, updating each one until it reports it can be destroyed.
 * ReturnToMenuFromGoToBackgroundState charges TrophyBonusPerBattle trophies and marks the battle
 * complete, so OnDestroy does not charge again. OnDestroy charges the same amount only for an
 * incomplete battle outside tutorial and replay modes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class GameManagerController : PineGameObject
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the other controllers reach each subsystem through
    /// it.
    /// </summary>
    public static GameManagerController Instance;
    public ResourceManager Resource_GC;
    public FieldController Field_GC;
    public FieldGUI FieldGUI_GC;
    public PipeCommandController PipeCommand_GC;
    public OuterDelayMethodController OuterDelayMethod_GC;
    public NetworkServerController NetworkServer_GC;
    public KingdomManagerClient Client_GC;
    public SpawnController Spawner_GC;
    public StatisticsController Statistic_CG;
    public NetworkNotificationHelperController NetworkNotification_GC;
    public BackgroundApplicationController BackgroundApplication_GC;

    /// <summary>
    /// Set true by ReturnToMenuFromGoToBackgroundState and read by OnDestroy to decide whether to
    /// apply the leave penalty.
    /// </summary>
    public bool IsCompleteBattle;

    public NetworkManager Network_GC { get; private set; }
    /// <summary>
    /// Null until Start creates it.
    /// </summary>
    public List<IFreeGameObject> IFreeGameObjetList { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<GameManagerController>(ref Instance, false, false);
    }
    void OnDestroy()
    {
        // Cleared first, so the singleton is gone even when the mode check below returns early.
        Instance = null;
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL || GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY) return;
        if (!IsCompleteBattle)
        {
            // The bonus is negative, so leaving an incomplete battle removes TrophyBonusPerBattle
            // trophies.
            int trophiesBonus = -PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle;
            PlayerData.Instance.AddBonusAfterBattle(0, 0, 0, trophiesBonus);//update for leave battle;update network scene
            PlayerData.Instance.SavePlayerData();
        }
    }

    private void Start()
    {
        Input.multiTouchEnabled = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        IFreeGameObjetList = new List<IFreeGameObject>();
        IsCompleteBattle = false;

        Resource_GC.Initialize();
        Resource_GC.LoadFieldAssets();

        OuterDelayMethod_GC.Initialize();
        PipeCommand_GC.Initialize();

        NetworkServer_GC.Initialize();
        GUIController.Instance.DisplayStatisticGUI(false, false, null);
        GUIController.Instance.InitializeStartBattleAnim();
        GUIController.Instance.InitializeGUIStars();
        if (GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            GUIController.Instance.StickerGUI_GC.Initialize();
        }
        Client_GC.Initialize();
        Spawner_GC.Initialize();
        Field_GC.Initialize();
        FieldGUI_GC.Initialize();

        // Kept if it is already set; otherwise taken from the NetworkManager singleton.
        if (Network_GC == null) Network_GC = NetworkManager.Instance;

        NetworkNotification_GC.Initialize(GUIController.Instance.C_RectTransform);
        // The notification panel is active only in online mode, which matches Update, where it is
        // updated only in that mode.
        if (GAME_SETTING.GAME_MODE != GAME_MODE.ONLINE)
        {
            NetworkNotification_GC.gameObject.SetActive(false);
        }
        else
        {
            NetworkNotification_GC.gameObject.SetActive(true);
        }
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL || GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
        {
            BackgroundApplication_GC.SetActive(false);
        }
        else
        {
            BackgroundApplication_GC.SetActive(true);
            BackgroundApplication_GC.Initialize();
        }

        //=============== Create client kingdom from host and do battle field will call to connect server ==================//
        if (GAME_SETTING.GAME_MODE == GAME_MODE.ONLINE)
        {
            // Deferred by 0.05 seconds through OuterDelayMethod_GC, which Update advances, so
            // OnFoundMatch runs after Start has finished all the initialization above.
            OuterDelayMethod_GC.AddNewDelayMethod(delegate ()
            {
                NetworkServer_GC.OnFoundMatch();
            }, 0.05f);
        }
        else if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
        {
            // Offline battles load AI design data here, and ReturnToMenuFromGoToBackgroundState
            // unloads it.
            GameDesignDataController.Instance.LoadAIDesignData();
        }
    }

    private void Update()
    {
        float updateTime = Time.deltaTime;

        // Replays skip the network server update.
        if (GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            NetworkServer_GC.UpdateNetworkServerController(updateTime);
        }

        Client_GC.UpdateClient(updateTime);
        Spawner_GC.UpdateSpawnController(updateTime);
        OuterDelayMethod_GC.UpdateDelayMethod(updateTime);
        Field_GC.UpdateFieldController(updateTime);
        FieldGUI_GC.UpdateFieldGUI(updateTime);


        int index = 0;
        // Removal and update share one pass. An item leaves the list before IDestroy, and the
        // index advances only when nothing was removed, so the item shifted into that slot is not
        // skipped.
        while (index < IFreeGameObjetList.Count)
        {
            IFreeGameObject ifreeGameobj = IFreeGameObjetList[index];
            if (ifreeGameobj.CanDestroy())
            {
                IFreeGameObjetList.RemoveAt(index);
                ifreeGameobj.IDestroy(0);
            }
            else
            {
                ifreeGameobj.IUpdate(updateTime);
                index++;
            }
        }
        if (GAME_SETTING.GAME_MODE == GAME_MODE.ONLINE)
        {
            NetworkNotification_GC.UpdateNetworkNotification(updateTime);
        }
    }

    public bool GetIsHome(string clientID)
    {
        return Client_GC.GetClientID().Equals(clientID);
    }
    public bool GetIsHost()
    {
        return NetworkServer_GC.Role == NETWORK_ROLE.HOST;
    }
    public Vector3 GetFlipFromWorld()
    {
        return Client_GC.WorldScale;
    }
    public int GetFlipFromSide(string clientID)
    {
        // Returns 1 for this client's side and -1 for any other ID.
        return GetIsHome(clientID) ? 1 : -1;
    }
    public bool IsIntoReplayMode()
    {
        return GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY;
    }
    public void ReturnToMenuFromGoToBackgroundState()
    {
        IsCompleteBattle = true;
        if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
        {
            GameDesignDataController.Instance.UnloadAIDesignData();
        }
        if (GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            // A failure to stop connecting is logged and swallowed, so the penalty, save and reset
            // below still run.
            try
            {
                Instance.Network_GC.StopConnecting();
            }
            catch (Exception e)
            {
                Debug.Log("<>===### Return from background Error: " + e.ToString());
            }
        }
        int trophiesBonus = -PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle;
        PlayerData.Instance.AddBonusAfterBattle(0, 0, 0, trophiesBonus);//update for leave battle;update network scene
        PlayerData.Instance.SavePlayerData();
        Instance.NetworkServer_GC.ResetGame();
    }
    public void BuildNewClientHost()
    {
        NetworkServer_GC.BuildFakeHost();
    }
    public void SendPlayerSticker(Sticker stickerID)
    {
        Network_GC.OnPhotonSendSticker((int)stickerID.SetID, stickerID.AnimNameID);
    }
    public void OnPlayerRecieveSticker(int stickerID, string stickerAnimName)
    {
        GUIController.Instance.ShowEnemySticker(new Sticker((STICKER_SET)stickerID, stickerAnimName));
    }
}
