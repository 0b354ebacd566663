using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts its own run of the game with its own persistentDataPath.</summary>
static class Run
{
    public static string Fresh()
    {
        string data = Path.Combine(Path.GetTempPath(), "arrowio-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset(data);
        return data;
    }
}
