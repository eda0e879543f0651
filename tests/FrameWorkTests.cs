using FrameWork;
using Game;
using UnityEngine;
using Xunit;

public class FrameWorkTests
{
    [Fact]
    public void CallDelayRunsItsActionOnceAfterTheDelayInUnscaledTimeEvenWhenTheCallerIsGone()
    {
        Player player = null;
        Play.Scene(() => player = Level.Player(0f, 0f, 0), start: false);
        int calls = 0;
        player.callDelay(() => calls++, 1f);
        player.gameObject.callDelay(() => calls += 10, 2f);
        Object.Destroy(player.gameObject);
        // A paused game still counts down.
        Time.timeScale = 0f;
        Host.Step(48);
        Assert.Equal(0, calls);
        Host.Step(4);
        Assert.Equal(1, calls);
        // A scene load does not stop it.
        Application.LoadLevel(Constant.SCENE_NAME);
        Host.Step(46);
        Assert.Equal(1, calls);
        Host.Step(4);
        Assert.Equal(11, calls);
        Host.Step(100);
        Assert.Equal(11, calls);
    }
}
