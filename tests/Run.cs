using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts its own run of the game with its own persistentDataPath.</summary>
static class Run
{
    public static string NewData()
    {
        // A new GUID folder gives each run empty saved data.
        return Path.Combine(Path.GetTempPath(), "arrowio-tests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>A run of the engine alone, on a new data folder.</summary>
    public static string Fresh()
    {
        string data = NewData();
        Engine.Reset(data);
        return data;
    }

    /// <summary>The game as the Player starts it: the first scene built, its first frames run.</summary>
    public static Player Game(string data = null, string server = null)
    {
        Player player = new Player(data ?? NewData(), server);
        // English is set only when no language is saved, so the English label assertions hold on
        // any machine.
        if (PlayerPrefs.GetInt(ConstData.LANGUAGE, 0) == 0) PlayerPrefs.SetInt(ConstData.LANGUAGE, (int)SystemLanguage.English);
        // Thirty frames let the first scene build before a test acts.
        player.Do("frames 30");
        return player;
    }
}
