using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's per-frame command queue, its network export and the battle record.
/// Commands are queued under the host key frame they belong to; each host frame exports the due
/// ones as one bunch JSON (PipeCommandJSON). Every command executed on this side is kept in
/// BattleData, one entry per key frame, and saved with the result and statistics at the end so
/// that ReplayBattleController can play it again.
/// </summary>
public class PipeCommandController : PineGameObject
{
    #region VARIABLES
    private List<PipeCommand> _PipeCommands;
    private SavedBattleResultData _BattleResultData;
    // The command list of the last BattleData entry, appended to while its key frame lasts.
    private List<CommandJSON> _RecordingCommands;

    public SavedBattleData BattleData { get; private set; }
    #endregion

    #region INITIALIZE
    public void Initialize()
    {
        _PipeCommands = new List<PipeCommand>();
        _RecordingCommands = null;
        _BattleResultData = new SavedBattleResultData();
        BattleData = new SavedBattleData();
    }
    #endregion

    #region PIPE COMMANDS
    /// <summary>
    /// Queues a command for a key frame; the queue stays ordered by frame.
    /// </summary>
    public void AddCommand(uint frameIndex, COMMAND_ID commandID, params object[] parameters)
    {
        Command command = new Command(commandID, parameters);
        PipeCommand pipeCommand = GetCommand(frameIndex);
        if (pipeCommand != null)
        {
            pipeCommand.CommandListInFrame.Add(command);
            return;
        }

        int index = _PipeCommands.Count;
        while (index > 0 && _PipeCommands[index - 1].FrameIndex > frameIndex)
        {
            index--;
        }
        _PipeCommands.Insert(index, new PipeCommand(frameIndex, command));
    }

    /// <summary>
    /// A one-command pipe that is not queued (executed at once by the caller).
    /// </summary>
    public PipeCommand CreatePipeCommand(uint frameIndex, COMMAND_ID commandID, object[] parameters)
    {
        return new PipeCommand(frameIndex, new Command(commandID, parameters));
    }

    public PipeCommand GetCommand(uint frameIndex)
    {
        for (int i = _PipeCommands.Count - 1; i >= 0; i--)
        {
            if (_PipeCommands[i].FrameIndex == frameIndex)
            {
                return _PipeCommands[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Every command queued up to the host's current key frame, as one bunch JSON stamped with that
    /// frame, taken out of the queue; commands of later frames wait. Empty when nothing is due.
    /// The JSON is compact (no spaces) because network messages are split on spaces.
    /// </summary>
    public string ExportToNetworkDataAndClear()
    {
        int frameIndex = (int)GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex;
        PipeCommand bunch = new PipeCommand();
        bunch.FrameIndex = frameIndex;
        while (_PipeCommands.Count > 0 && _PipeCommands[0].FrameIndex <= frameIndex)
        {
            bunch.CommandListInFrame.AddRange(_PipeCommands[0].CommandListInFrame);
            _PipeCommands.RemoveAt(0);
        }

        if (bunch.CommandListInFrame.Count == 0)
        {
            return string.Empty;
        }
        return JsonUtility.ToJson(bunch.ExportToNetWorkData());
    }

    public PipeCommandJSON GetDataFromNetwork(string data)
    {
        return JsonUtility.FromJson<PipeCommandJSON>(data);
    }
    #endregion

    #region BATTLE DATA
    /// <summary>
    /// Records an executed command under its key frame. Commands of a frame already passed (the AI
    /// records at the host frame while bunches arrive stamped a little earlier) join the last
    /// entry, so the indices stay ascending and each one holds one bunch, as the replay reads them.
    /// </summary>
    public void AddCommandToBattleData(uint frameIndex, COMMAND_ID commandID, object[] parameters)
    {
        CommandJSON command = new Command(commandID, parameters).ExportToNetWorkData();
        List<float> indices = BattleData.BattleDataIndex;
        int last = indices.Count - 1;

        if (last >= 0 && frameIndex <= indices[last])
        {
            _RecordingCommands.Add(command);
        }
        else
        {
            _RecordingCommands = new List<CommandJSON>();
            _RecordingCommands.Add(command);
            indices.Add(frameIndex);
            BattleData.BattleData.Add(null);
            last++;
        }

        PipeCommandJSON entry = new PipeCommandJSON();
        entry.F = (int)indices[last];
        entry.C = _RecordingCommands.ToArray();
        BattleData.BattleData[last] = JsonUtility.ToJson(entry);
    }

    public void SetClientIDsToData(string homeClientID, string clientID, bool isHost, int homeTrophyScore, int clientTrophyScore)
    {
        BattleData.HomeClientID = homeClientID;
        BattleData.ClientID = clientID;
        BattleData.IsHost = isHost;
        BattleData.HomeTrophyScore = homeTrophyScore;
        BattleData.ClientTroyScore = clientTrophyScore;
    }

    public void SetBattleResultData(string homeClientID, string clientID, int homeScores, int clientScores,
        string homeName, string clientName, string homeAnnounce, string clientAnnounce,
        SOLDIER_RACE[] homeRaces, SOLDIER_CLASS[] homeClasses, SOLDIER_SKIN_TYPE[] homeSkins,
        SOLDIER_RACE[] enemyRaces, SOLDIER_CLASS[] enemyClasses, SOLDIER_SKIN_TYPE[] enemySkins)
    {
        _BattleResultData.HomeClientID = homeClientID;
        _BattleResultData.HomeName = homeName;
        _BattleResultData.HomeClientAnnounce = homeAnnounce;
        _BattleResultData.HomeClientScores = homeScores;
        _BattleResultData.HomeClientRaces = ToInts(homeRaces);
        _BattleResultData.HomeClientClasses = ToInts(homeClasses);
        _BattleResultData.HomeSkinTypes = ToInts(homeSkins);

        _BattleResultData.ClientID = clientID;
        _BattleResultData.ClientName = clientName;
        _BattleResultData.ClientAnnounce = clientAnnounce;
        _BattleResultData.ClientScores = clientScores;
        _BattleResultData.ClientRaces = ToInts(enemyRaces);
        _BattleResultData.ClientClasses = ToInts(enemyClasses);
        _BattleResultData.ClientSkinTypes = ToInts(enemySkins);
    }

    /// <summary>
    /// Writes the battle folder (commands, result, statistics); only the newest saves are kept.
    /// </summary>
    public void SaveBattleData(StatisticsInformation statistics)
    {
        GameDataHelper.SaveBattleData(BattleData, _BattleResultData, statistics);
        GameDataHelper.CleanRedundantBattleDataDirectories();
    }

    /// <summary>
    /// Loads the recorded battle chosen for the replay (PLAYER_SCENE_DATA.REPLAY_BATTLE_ID).
    /// </summary>
    public void LoadPipeList()
    {
        SavedBattleData data = GameDataHelper.LoadDataCommandById(PLAYER_SCENE_DATA.REPLAY_BATTLE_ID) as SavedBattleData;
        if (data == null)
        {
            Debug.LogError("<>### NO SAVED BATTLE: " + PLAYER_SCENE_DATA.REPLAY_BATTLE_ID);
            return;
        }
        BattleData = data;
    }

    private static int[] ToInts<T>(T[] values) where T : System.Enum
    {
        if (values == null) return new int[0];
        int[] result = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            result[i] = System.Convert.ToInt32(values[i]);
        }
        return result;
    }
    #endregion
}
