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
/// game's static singletons and tables are reset first, since all tests share one process.
/// The helpers the test files share are here too.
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
        // The tables are static collections, which the loop above leaves as the last test had them.
        foreach (var table in typeof(AS.CSVDataManager).GetProperties(BindingFlags.Static | BindingFlags.Public).Where(p => p.CanWrite))
        {
            table.SetValue(null, null);
        }
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        GamePlayer.ApplySettings();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        EngineHost.RunFrame();
        return folder;
    }

    /// <summary>
    /// A first launch up to Main, as the player types it: Logo, Title (the download prompt confirmed,
    /// so the login pass completes), Start, Main.
    /// </summary>
    public static string ToMain() => ToMain(Start());

    /// <summary>The same on a game already started on that folder.</summary>
    public static string ToMain(string folder)
    {
        Login();
        UnityEngine.Object.FindObjectOfType<AS.TitleScene>().OnClickStart();
        EngineHost.Run(8f);
        Assert.Equal("Main", ActiveScene);
        return folder;
    }

    /// <summary>Title's login pass of a first launch: the download prompt, once the server is checked, confirmed.</summary>
    public static void Login()
    {
        RunUntil(() => AS.MessageBox.Instance != null && !AS.MessageBox.Instance.IsEmpty);
        AS.MessageBox.Instance.ClickConfirmBtn();
        RunUntil(() => AS.LoginManager.Instance.IsLoginProcessSuccess);
    }

    /// <summary>
    /// Runs frames until it is done, for at most 100 s of game time. The game's on-demand bundle
    /// downloads run on a thread of their own, so each frame also gives it a little real time.
    /// </summary>
    public static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 4000 && !done(); i++)
        {
            EngineHost.RunFrame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>A field's value, private or inherited ones too.</summary>
    public static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                return (T)info.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static string ActiveScene => SceneManager.GetActiveScene().name;
}
