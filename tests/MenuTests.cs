using UnityEngine;
using Xunit;

/// <summary>
/// Home menu, level map, loading screen and level end.
/// </summary>
public class MenuTests : SceneTest
{
    [Fact]
    public void NextRaisesTheLevelAndOpensLoadingWithoutLoweringIt()
    {
        ButtonController next = Make<ButtonController>("Next");
        next.curentState = ButtonController.State.Next;
        next.level = 3;
        AudioSource click = next.source = Sound(next);
        Engine.Frame(0.1f);
        Engine.Click(next.gameObject);
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(4, PlayerPrefs.GetInt("Scene"));
        Assert.True(click.isPlaying);
        Assert.Equal("", Application.loadedLevelName);
        Engine.Frame(0.1f);
        Assert.Equal("Loading", Application.loadedLevelName);

        PlayerPrefs.SetInt("Sound", 1);
        next = Make<ButtonController>("Next");
        next.curentState = ButtonController.State.Next;
        next.level = 1;
        click = next.source = Sound(next);
        Engine.Click(next.gameObject);
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Scene"));
        Assert.False(click.isPlaying);
    }
}
