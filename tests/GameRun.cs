using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, on a fresh persistent data folder: the engine and the
/// game's static singletons are reset first, since all tests share one process.
/// </summary>
public static class GameRun
{
    public static string Start(string scene = "Logo")
    {
        EngineHost.Reset();
        Time.timeScale = 1f;
        UnityEngine.Purchasing.StandInStore.ApprovePurchases = false;
        foreach (var type in typeof(AS.GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly && !field.IsLiteral && (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType.Assembly == type.Assembly && field.FieldType.IsClass))
                {
                    field.SetValue(null, null);
                }
            }
        }
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        GamePlayer.ApplySettings();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        EngineHost.RunFrame();
        return folder;
    }

    public static string ActiveScene => SceneManager.GetActiveScene().name;
}
