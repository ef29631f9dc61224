/*
 * Plays back a recorded battle. Initialize waits, loads the recorded pipe list and the optional
 * statistics, sets this client's ID and passes the network server a built message that starts the
 * battle. Running then advances KeyFrameIndex one recorded frame at a time and executes the
 * recorded commands whose key frame matches. After the last key frame it hides the review button,
 * waits, and then either shows the statistics or calls ExitScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ReplayBattleController : PineGameObject
{
    public static ReplayBattleController Instance;
    private StatisticsInformation _StatisticData;

    /// <summary>
    /// Recorded frame counter; Start sets it to 0, and Running compares it with the recorded key
    /// frame indices.
    /// </summary>
    int KeyFrameIndex;
    public GUIButtonReviewController ReviewBtnController;

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<ReplayBattleController>(ref Instance, false, false);
    }
    private void Start()
    {
        KeyFrameIndex = 0;
        StartCoroutine(Initialize());
    }

    private void OnDestroy()
    {
        Instance = null;
    }
    IEnumerator Initialize()
    {
        yield return new WaitForSeconds(0.2f);
        GameManagerController.Instance.PipeCommand_GC.LoadPipeList();

        try
        {
            _StatisticData = GameDataHelper.LoadDataStatisticById(PLAYER_SCENE_DATA.REPLAY_BATTLE_ID) as StatisticsInformation;
            GUIController.Instance.AssignStatisticData(_StatisticData);
        }
        catch (Exception)
        {
            // Missing or unreadable statistics leave _StatisticData null, which makes Running call
            // ExitScene at the end instead of showing the statistics screen.
            _StatisticData = null;
        }

        string homeClientID = GameManagerController.Instance.PipeCommand_GC.BattleData.HomeClientID;
        string battleClientID = GameManagerController.Instance.PipeCommand_GC.BattleData.ClientID;
        bool isHost = GameManagerController.Instance.PipeCommand_GC.BattleData.IsHost;
        GameManagerController.Instance.NetworkServer_GC.SetClientID(homeClientID);
        // The first entry is 0, the second is the recorded client ID, and the third is chosen by
        // the recorded IsHost flag.
        string[] msg = { 0.ToString(), battleClientID, isHost ? "-1" : "100000" };
        GameManagerController.Instance.NetworkServer_GC.OnReceiveMessageFromServer(msg);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(Running());
    }

    IEnumerator Running()
    {
        yield return new WaitForSeconds(0.1f);
        List<float> keyFrameIndices = GameManagerController.Instance.PipeCommand_GC.BattleData.BattleDataIndex;
        List<string> battleCommandList = GameManagerController.Instance.PipeCommand_GC.BattleData.BattleData;
        int nextCommandIndex = 0;

        // Runs through the last recorded key frame inclusive. The indices are consumed in order,
        // so they must ascend, with one command string per matching frame.
        while (KeyFrameIndex <= keyFrameIndices[keyFrameIndices.Count - 1])
        {
            // While timeScale is 0, playback waits without advancing frames.
            while (Time.timeScale == 0)
            {
                yield return null;
            }
            string data = string.Empty;
            if (KeyFrameIndex == keyFrameIndices[nextCommandIndex])
            {
                data = battleCommandList[nextCommandIndex];
                nextCommandIndex++;
            }

            if (!string.IsNullOrEmpty(data))
            {
                PipeCommandJSON pipeCommandJSON = GameManagerController.Instance.PipeCommand_GC.GetDataFromNetwork(data);

                for (int j = 0; j < pipeCommandJSON.C.Length; j++)
                {
                    CommandJSON cmdSegSrv = pipeCommandJSON.C[j];
                    // Each command runs with the frame number F stored in the recorded data.
                    GameManagerController.Instance.Client_GC.OnExecuteCommands((uint)pipeCommandJSON.F, (COMMAND_ID)cmdSegSrv.C, cmdSegSrv.P);
                }
                pipeCommandJSON.C = null;
                pipeCommandJSON = null;
            }
            KeyFrameIndex++;
            // Example: below timeScale 2 every recorded frame waits for a rendered frame; at
            // timeScale 2, count 1 does not yield and count 2 does.
            if (Time.timeScale < 2f || KeyFrameIndex % 2 == 0) yield return new WaitForEndOfFrame(); // x2: two recorded frames per rendered frame
        }
        ReviewBtnController.gameObject.SetActive(false);
        // WaitForSeconds uses scaled time, so at timeScale 2 this lasts about 4 real seconds.
        yield return new WaitForSeconds(8.0f);
       
        if (_StatisticData != null)
        {
            GUIController.Instance.DisplayStatisticGUI(false, true, true, null);
            Time.timeScale = 1; //recovery time scale from replay, field will recalculate value.
            yield return new WaitForSeconds(05.0f);
        }
        else ExitScene();
    }

    public void ExitScene()
    {
        Time.timeScale = 1; //recovery time scale from replay, field will recalculate value.
        // Also stops Running if the replay is exited while it is still playing.
        StopAllCoroutines();
        PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU = true;
        GameManagerController.Instance.NetworkServer_GC.ResetGame();
        AudioController.Instance.PlayMusicFadeIn(AudioClipDefines.Instance.BG_INGAME_LOADING, 3);
    }
}
