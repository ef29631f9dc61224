/*
 * Stores and retrieves game saves under Unity's persistent data path through SaveGameHelper. Each
 * battle gets its own subdirectory, named by a whole number one above the highest numeric name
 * already there. SaveBattleData writes the command, result and statistic saves into that directory
 * and stamps each save with its number; the load methods find those directories again by parsing
 * their names as integers. CleanRedundantBattleDataDirectories deletes the lowest-numbered battle
 * directories until REMAIN_SAVES remain, so numbering keeps rising and older battles go first.
 * Player data, player stuff data and decks are single files in the root directory, overwritten on
 * every save.
 */
using System.IO;
using UnityEngine;

public class GameDataHelper
{
    #region CONST
    public static readonly string DIRECTORY_DATA_SAVE_NAME = "FFDATA";
    /// <summary>
    /// These three names are files written inside each numbered battle directory.
    /// </summary>
    public static readonly string DATA_COMMAND_SAVE_NAME = "datacommands";
    public static readonly string DATA_BATTLE_RESULT_SAVE_NAME = "battleresult";
    /// <summary>
    /// These three names are single files directly in the root save directory, shared across all
    /// battles.
    /// </summary>
    public static readonly string DATA_PLAYER_DECKS_SAVE_GAME = "playerdecksdata";
    public static readonly string DATA_STATISTIC_SAVE_NAME = "statisticresultdata";
    public static readonly string DATA_PLAYER_SAVE_GAME = "playerdata";
    public static readonly string DATA_PLAYER_STUFF_SAVE_GAME = "playerstuffdata";
    #endregion

    #region UTILS
    // file name: 1, 2, 3, ....n.
    public static readonly int REMAIN_SAVES = 7;
    #endregion

    /// <summary>
    /// Every save path is built from this root, so changing it moves the battle directories and the
    /// player files together.
    /// </summary>
    public static string GetGameDirectorySavePath()
    {
        return Application.persistentDataPath; 
    }

    /// <summary>
    /// path: game_directory/ directory id
    /// </summary>
    /// <param name="directoryId"></param>
    /// <returns></returns>
    public static string GetNewBattleHistoryDirectoryPath(ref int directoryId)
    {
        // Only directories are listed, so the root-level player files never take part in the
        // numbering.
        string[] directories = Directory.GetDirectories(GetGameDirectorySavePath());
        int newId = 0;
        for (int i = 0, length = directories.Length; i < length; i++)
        {
            try {
            // Names that are not whole numbers make int.Parse throw. The catch logs them and moves
            // on, so they never affect the maximum.
            int directoryId1 = int.Parse(Path.GetFileName(directories[i]));
            if (newId < directoryId1)
                newId = directoryId1;
        }
        catch (System.Exception ex) {
                Debug.LogError("<>### GET NEW FILE NAME ERROR: " + ex.Message.ToString() + " * i: " + i  + " file: " + Path.GetFileName(directories[i]));
            }

        }
        // Example: directories named 3 and 5 give 6. With no numeric directories, newId stays 0
        // and becomes 1.
        newId++;

        string filePath = Path.Combine(GetGameDirectorySavePath(), newId.ToString());
        // The id is handed back through the ref parameter so the caller can stamp it on the saves
        // that go into this directory.
        directoryId = newId;

        // Only the path is returned; the caller creates the directory itself.
        return filePath;
    }

    public static void SaveBattleData(SaveGame dataCommands, SaveGame battleResult, SaveGame statisticData)
    {
        int newDirectory = 0;
        string newPath = GetNewBattleHistoryDirectoryPath(ref newDirectory);

        // All three saves carry the same id as their directory name, which is what ties them
        // together when they are later loaded by id.
        dataCommands.SaveGameId = newDirectory;
        battleResult.SaveGameId = newDirectory;
        statisticData.SaveGameId = newDirectory;

        // The path is one past the highest numeric name, so it normally does not exist yet.
        if (!Directory.Exists(newPath))
            Directory.CreateDirectory(newPath);

        SaveGameHelper.SaveGame(dataCommands, Path.Combine(newPath, DATA_COMMAND_SAVE_NAME));
        SaveGameHelper.SaveGame(battleResult, Path.Combine(newPath, DATA_BATTLE_RESULT_SAVE_NAME));
        SaveGameHelper.SaveGame(statisticData, Path.Combine(newPath, DATA_STATISTIC_SAVE_NAME));
    }

    /// <summary>
    /// return null if LOAD FAILED!!!
    /// </summary>
    /// <returns></returns>
    public static SaveGame[] LoadDataBattleResults(ref System.DateTime[] savedFileDatetime)
    {
        string[] directories = Directory.GetDirectories(GetGameDirectorySavePath());

        int length = directories.Length;
        System.Collections.Generic.List<SaveGame> result = new System.Collections.Generic.List<SaveGame>();
        System.Collections.Generic.List<System.DateTime> times = new System.Collections.Generic.List<System.DateTime>();
        for (int i = 0; i < length; i++)
        {
            int id = 0;
            // Non-numeric directories are skipped. Numeric ones are taken in the order
            // GetDirectories returns them, which is not sorted by id.
            if (int.TryParse(Path.GetFileName(directories[i]), out id))
            {
                string path = Path.Combine(directories[i], DATA_BATTLE_RESULT_SAVE_NAME);
                SaveGame saveGame = SaveGameHelper.LoadGame(path);

                FileInfo fileInfo = new FileInfo(path);

                // The save is added without a null check, so this list stays index-aligned with
                // the times list.
                result.Add(saveGame);
                // The creation time of the result file is recorded at the same index as its save,
                // so savedFileDatetime[i] belongs to element i of the returned array.
                times.Add(fileInfo.CreationTimeUtc);
            }
        }

        savedFileDatetime = new System.DateTime[times.Count];
        savedFileDatetime = times.ToArray();

        return result.ToArray();
    }

    /// <summary>
    /// Scans the numeric directories for the one whose name parses to id and loads its command
    /// file. It returns null when no directory matches.
    /// </summary>
    public static SaveGame LoadDataCommandById(int id)
    {
        string[] directories = Directory.GetDirectories(GetGameDirectorySavePath());

        int length = directories.Length;

        SaveGame result = null;
        for (int i = 0; i < length; i++)
        {
            // The try covers each iteration on its own, so an exception from one directory is
            // logged and the scan continues with the next.
            try {

                int directoryId = 0;
                if (int.TryParse(Path.GetFileName(directories[i]), out directoryId))
                {
                    if (id == directoryId)
                    {

                        string path = Path.Combine(directories[i], DATA_COMMAND_SAVE_NAME);
                        result = SaveGameHelper.LoadGame(path);
                        // Stops at the first directory whose name parses to id.
                        break;
                    }
                }
            }
            catch (System.Exception ex) {
                Debug.LogError("<>### LOAD DATA COMMAND ERROR: " + ex.Message.ToString());
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same scan as LoadDataCommandById but loads the statistic file from the matching
    /// directory; it returns null when none matches.
    /// </summary>
    public static SaveGame LoadDataStatisticById (int id)
    {
        string[] directories = Directory.GetDirectories(GetGameDirectorySavePath());

        int length = directories.Length;

        SaveGame result = null;
        for (int i = 0; i < length; i++)
        {
            try
            {

                int directoryId = 0;
                if (int.TryParse(Path.GetFileName(directories[i]), out directoryId))
                {
                    if (id == directoryId)
                    {

                        string path = Path.Combine(directories[i], DATA_STATISTIC_SAVE_NAME);
                        result = SaveGameHelper.LoadGame(path);
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("<>### LOAD DATA COMMAND ERROR: " + ex.Message.ToString());
            }
        }

        return result;
    }

    #region PLAYER DECKS
    /// <summary>
    /// Overwrites the single decks file in the root save directory on every call.
    /// </summary>
    public static void SavePlayerEquipmentDeckCard (SaveGame saveGame)
    {
        SaveGameHelper.SaveGame(saveGame, Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_DECKS_SAVE_GAME));
    }

    public static SaveGame LoadPlayerEquipmentDeckCard()
    {
        return SaveGameHelper.LoadGame(Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_DECKS_SAVE_GAME));
    }
    #endregion

    /// <summary>
    /// clean list directories that don't have number id
    /// </summary>
    public static void CleanRedundantBattleDataDirectories()
    {
        string[] directories = Directory.GetDirectories(GetGameDirectorySavePath());

        int length = directories.Length;
        // Only directories whose names parse as integers are counted; the rest are neither counted
        // nor deleted.
        int realId_count = 0;
        for (int i = 0; i < length; i++)
        {
            int id = 0;
            if (int.TryParse(Path.GetFileName(directories[i]), out id))
            {
                realId_count++;
            }
        }

        // Runs one pass per directory over the limit. For example, 10 numeric directories with
        // REMAIN_SAVES at 7 give three passes. At 7 or fewer, the body never runs.
        for (int k = realId_count - REMAIN_SAVES; k > 0; k--)
        {
            int directorySaveId = int.MaxValue;
            int index = 0;
            // Each pass finds the lowest numeric name still listed. New battle directories are
            // numbered above the highest, so this is the oldest battle; ids 1 to 10 lose 1, 2 and
            // 3.
            for (int i = 0; i < length; i++)
            {
                int id = 0;
                if (int.TryParse(Path.GetFileName(directories[i]), out id))
                {
                    if (directorySaveId > id)
                    {
                        directorySaveId = id;
                        index = i;
                    }
                }
            }

            // directorySaveId stays at int.MaxValue when no numeric entry is left, and then
            // nothing is deleted.
            if (directorySaveId < int.MaxValue)
            {
                try
                {
                    Directory.Delete(directories[index], true);
                    // Replacing the entry with a non-numeric name makes later passes skip the
                    // deleted directory, so each pass picks the next lowest.
                    directories[index] = "none";
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("<>### DELETE REDUNDANT ERROR: " + ex.Message.ToString());
                }
            }
        }
    }

    #region SAVE AND LOAD PLAYER DATA
    public static void SavePlayerData(SaveGame playerData)
    {
        SaveGameHelper.SaveGame(playerData, Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_SAVE_GAME));
    }

    public static SaveGame LoadPlayerData()
    {
        return SaveGameHelper.LoadGame(Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_SAVE_GAME));
    }

    public static void SavePlayerStuffData(SaveGame playerStuffData)
    {
        SaveGameHelper.SaveGame(playerStuffData, Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_STUFF_SAVE_GAME));
    }

    public static SaveGame LoadPlayerStuffData()
    {
        return SaveGameHelper.LoadGame(Path.Combine(GetGameDirectorySavePath(), DATA_PLAYER_STUFF_SAVE_GAME));
    }
    #endregion

}
