using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void LoaderBootsIntoTheMenuAndCountsTheLaunch()
    {
        string data = Game.Start();
        int first = PlayerPrefs.GetInt("LaunchNum");
        Host.Reset(data);
        Scenes.RegisterAll();
        Host.Boot();
        Host.Run(2f);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Equal(first + 1, PlayerPrefs.GetInt("LaunchNum"));
        Assert.Null(GameObject.Find("Loader"));
        Assert.Empty(Host.Errors);
    }
}
