using AS;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoFadesInAndLoadsTitle()
    {
        GameRun.Start();
        Assert.Equal("Logo", GameRun.ActiveScene);
        EngineHost.Run(6f);
        Assert.Equal("Title", GameRun.ActiveScene);
        Assert.Equal(SceneType.Title, GameManager.SceneCtr.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }
}
