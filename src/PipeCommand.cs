/*
 * Defines the command records passed between peers. A Command pairs a COMMAND_ID with parameters,
 * and a PipeCommand groups commands under one frame index. Each exports to compact
 * JSON-serializable shapes with one-letter fields. PipeCommandList and SavedBattleData are
 * SaveGame containers for stored commands and battle data.
 */
using System.Collections.Generic;

[System.Serializable]
public class CommandJSON
{
    /// <summary>
    /// C carries the COMMAND_ID as an int, and P carries every parameter as a string.
    /// </summary>
    public int C;
    public string[] P;
}

[System.Serializable]
public class PipeCommandJSON
{
    /// <summary>
    /// F is the frame index, and C lists the commands for that frame.
    /// </summary>
    public int F;
    public CommandJSON[] C;

   
}

[System.Serializable]
public class Command
{
    public COMMAND_ID CommandID;
    public object[] Parameters;

    public Command( COMMAND_ID id, object[] parameters)
    {
        CommandID = id;

        // Clone makes a shallow copy, so later changes to the caller's array do not show here. A
        // null argument becomes a one-element array holding null, which exports as one empty
        // string.
        if( parameters != null)
        {
            Parameters = new object[parameters.Length];
            Parameters = (object[])parameters.Clone();
        }
        else
        {
            Parameters = new object[1];
        }
    }

    public CommandJSON ExportToNetWorkData()
    {
        CommandJSON command = new CommandJSON();
        command.C = (int)CommandID;
        command.P = new string[Parameters.Length];
        for (int i = 0; i < Parameters.Length; i++)
        {
            // Null parameters export as empty strings, so P always has as many entries as
            // Parameters.
            command.P[i] = Parameters[i] != null ? Parameters[i].ToString() : string.Empty;
        }

        return command;
    }
}

[System.Serializable]
public class PipeCommand
{
    public int FrameIndex;
    public List<Command> CommandListInFrame;
    
    public PipeCommand()
    {
        CommandListInFrame = new List<Command>();
        FrameIndex = 0;
    }

    public PipeCommand(uint frameIndex, Command command) : this()
    {
        // The uint frame index is stored as int to match the serialized int field.
        this.FrameIndex = (int)frameIndex;
        CommandListInFrame.Add(command);
    }

    public PipeCommandJSON ExportToNetWorkData()
    {
        PipeCommandJSON pipeCommand = new PipeCommandJSON();
        pipeCommand.F = FrameIndex;
        pipeCommand.C = new CommandJSON[CommandListInFrame.Count];
        for( int i = 0; i < CommandListInFrame.Count; i++ )
        {
            pipeCommand.C[i] = CommandListInFrame[i].ExportToNetWorkData();
        }
        return pipeCommand;
    }
}

[System.Serializable]
public class PipeCommandList : SaveGame
{
    public List<PipeCommand> PipeCommands;

    public PipeCommandList()
    {
        PipeCommands = new List<PipeCommand>();
    }
}

[System.Serializable]
public class SavedBattleData : SaveGame
{
    public string HomeClientID;
    public string ClientID;
    public bool IsHost;
    public int HomeTrophyScore;
    public int ClientTroyScore;

    public List<float> BattleDataIndex;
    public List<string> BattleData;

    public SavedBattleData()
    {
        BattleDataIndex = new List<float>();
        BattleData = new List<string>();
    }
}
