using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Every test drives the one static engine, so none run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that run the game on the engine stand-in: a fresh engine, the repository's
/// Assets/Resources, a temporary save folder, and the log kept so that script errors fail a test.
/// </summary>
[Collection("Engine")]
public abstract class EngineTest : IDisposable
{
    protected readonly string SaveFolder;
    protected readonly List<string> Log = new List<string>();

    protected EngineTest()
    {
        Engine.Reset();
        // The game itself may switch logging off (the level-5 AI does); each test starts with it on.
        Debug.unityLogger.logEnabled = true;
        Engine.LogSink = message => { lock (Log) Log.Add(message); };
        Engine.ResourcesRoot = FindResourcesRoot();
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        Engine.PersistentDataPath = SaveFolder;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Engine.LogSink = message => Console.Out.WriteLine(message);
        Engine.PersistentDataPath = null;
        Directory.Delete(SaveFolder, true);
    }

    protected void AssertNoScriptErrors()
    {
        lock (Log) Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    protected bool LogHas(string text)
    {
        lock (Log) return Log.Exists(line => line.Contains(text));
    }

    private static string FindResourcesRoot([CallerFilePath] string sourceFile = "")
    {
        for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(sourceFile)); dir != null; dir = dir.Parent)
        {
            string resources = Path.Combine(dir.FullName, "Assets", "Resources");
            if (Directory.Exists(resources)) return resources;
        }
        throw new DirectoryNotFoundException("Assets/Resources");
    }
}
