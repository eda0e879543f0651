/*
 * Drives the game's parts one at a time through Play and Host. Each test builds a scene with a
 * lambda, sends a part the message or call it reacts to, steps frames of 0.02 s, and checks
 * positions, lifetimes, active flags and object counts. Tests that pass start: false skip the 2.4
 * s lead-in, so they see the scene as it is just after loading. Objects are found by name with the
 * "(Clone)" suffix that Instantiate adds, and a destroyed object compares false in Assert.False.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FrameWork;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Counts every Transform whose name matches exactly, so the "(Clone)" suffix tells spawned
    /// copies apart from their prefabs.
    /// </summary>
    static int Count(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    [Fact]
    public void TheCannonPushesAScaledBulletFromBornPosAlongItsLineAndTheBulletExpires()
    {
        Cannon cannon = null;
        // The default start runs 120 frames (2.4 s), so the level has begun before the cannon
        // shoots.
        Play.Scene(() => cannon = Level.Cannon(0f, -5f, 1f));
        cannon.gameObject.SendMessage("shot");
        GameObject bullet = GameObject.Find("Bullet(Clone)");
        // The bullet starts at (1, -5, 0), not at the cannon's own point.
        Play.Near(new Vector3(1f, -5f, 0f), bullet.transform.position);
        Assert.InRange(bullet.transform.localScale.x, 0.8f, 1.2f);
        Host.Step();
        // force 50 for one step of 0.02 s on a mass of 1.
        Play.Near(new Vector3(1f, 0f, 0f), bullet.GetComponent<Rigidbody>().velocity);
        // Counting the step above, 96 frames (1.92 s) have passed and the bullet still lives. Ten
        // more frames reach 2.12 s, by which time it is destroyed, so its lifetime lies between
        // the two.
        Play.Seconds(1.9f);
        Assert.True(bullet);
        Play.Seconds(0.2f);
        Assert.False(bullet);
    }

    [Fact]
    public void AnimationEventsSpawnEffectsForTheirLifetimesAndAnIdOutOfRangeDoesNothing()
    {
        PlayAniEvent events = null;
        Play.Scene(() =>
        {
            events = Level.Obj("animated", null, 2f, 3f, null).AddComponent<PlayAniEvent>();
            Host.Set(events, "effect", Host.Prefab(new GameObject("spark")));
            Host.Set(events, "leftTime", 1f);
            Host.Set(events, "effectList", new List<GameObject> { Host.Prefab(new GameObject("smoke")), Host.Prefab(new GameObject("flash")) });
            Host.Set(events, "leftTimeList", new List<float> { 1f, 0.5f });
        }, start: false);
        // Null sends the plain shot for the single effect. The ids index effectList from zero, so
        // 1 picks flash, while 2 and -1 fall outside its two entries and spawn nothing, which is
        // why smoke never appears.
        foreach (object id in new object[] { null, 1, 2, -1 }) events.gameObject.SendMessage(id == null ? "shot" : "shotByID", id);
        GameObject spark = GameObject.Find("spark(Clone)"), flash = GameObject.Find("flash(Clone)");
        Play.Near(new Vector3(2f, 3f, 0f), spark.transform.position);
        Play.Near(new Vector3(2f, 3f, 0f), flash.transform.position);
        Assert.Equal(0, Count("smoke(Clone)"));
        // 30 frames: past flash's 0.5 s but short of spark's 1 s.
        Play.Seconds(0.6f);
        Assert.False(flash);
        Assert.True(spark);
        // 25 more frames make 55 in all (1.1 s), beyond spark's lifetime.
        Play.Seconds(0.5f);
        Assert.False(spark);
    }

    [Fact]
    public void EscapeTogglesThePausePanelAndTimeAndTheButtonsRestartAndQuit()
    {
        Player player = null;
        Play.Scene(() => player = Level.Player(0f, 0f, 0));
        GameObject panel = Global.UI.F("Esc");
        Play.Press(KeyCode.Escape);
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // With timeScale at 0, the ten held frames must leave the player at the origin.
        Host.Hold(KeyCode.RightArrow);
        Host.Step(10);
        Host.Hold();
        Play.Near(Vector3.zero, player.transform.position);
        Play.Press(KeyCode.Escape);
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Player first = player;
        Play.Press(KeyCode.Escape);
        // Restart is sent while the game is paused, so it must set timeScale back to 1 itself.
        Global.UI.gameObject.SendMessage("restart");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(100000f, Global.BornPos.y);
        Assert.True(Global.UI.F("RestartMask").activeSelf);
        Host.Step();
        // Reloading runs the build lambda again, which reassigns the captured player. So first is
        // the destroyed old instance, and player is the new one that Global.Player must point at.
        Assert.False(first);
        Assert.Same(player, Global.Player);

        Global.UI.gameObject.SendMessage("quitGame");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void NextCameraKeepsExactlyOneObjectActiveWrapsToTheFirstAndLabelsIt()
    {
        CameraSwitch cameras = null;
        GameObject[] objects = null;
        Text label = null;
        Play.Scene(() =>
        {
            objects = new[] { "Front", "Side", "Top" }.Select(n => Level.Obj(n, null, 0f, 0f, null)).ToArray();
            label = Level.Obj("label", null, 0f, 0f, null).AddComponent<Text>();
            cameras = Level.Obj("switch", null, 0f, 0f, null).AddComponent<CameraSwitch>();
            cameras.objects = objects;
            cameras.text = label;
        }, start: false);
        // The first object is labelled at load, before any NextCamera call.
        Assert.Equal("Front", label.text);
        // Three calls from Front go to Side, Top and back to Front, which checks the wrap after
        // the last entry.
        foreach (string expected in new[] { "Side", "Top", "Front" })
        {
            cameras.NextCamera();
            Assert.Equal(expected, label.text);
            Assert.Equal(new[] { expected }, objects.Where(o => o.activeSelf).Select(o => o.name));
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheEventSystemCheckerSpawnsItsPrefabAfterTheFirstFrameOnlyWhenNoneExists(bool exists)
    {
        Play.Scene(() =>
        {
            GameObject prefab = Host.Prefab(new GameObject("EventSystem"));
            prefab.AddComponent<EventSystem>();
            Level.Obj("checker", null, 0f, 0f, null).AddComponent<EventSystemChecker>().eventSystem = prefab;
            if (exists) Level.Obj("existing", null, 0f, 0f, null).AddComponent<EventSystem>();
        }, start: false);
        // Before the first frame, only the scene's own EventSystem is found and the prefab's is
        // not. After one step the checker has added one only when none existed.
        Assert.Equal(exists ? 1 : 0, UnityEngine.Object.FindObjectsOfType<EventSystem>().Length);
        Host.Step();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<EventSystem>());
    }

    [Fact]
    public void ClickingLevelResetReloadsTheLoadedLevel()
    {
        LevelReset reset = null;
        Play.Scene(() => reset = Level.Obj("reset", null, 0f, 0f, null).AddComponent<LevelReset>(), start: false);
        LevelReset clicked = reset;
        // A default PointerEventData is enough. The click reloads the scene, so after a step the
        // old component is destroyed and the rebuilt scene holds the only LevelReset.
        clicked.OnPointerClick(new PointerEventData());
        Host.Step();
        Assert.False(clicked);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LevelReset>());
    }

    [Fact]
    public void MenuSceneLoaderInstantiatesTheMenuOnce()
    {
        Play.Scene(() =>
        {
            GameObject menu = Host.Prefab(new GameObject("Menu"));
            Level.Obj("loader", null, 0f, 0f, null).AddComponent<MenuSceneLoader>().menuUI = menu;
        }, start: false);
        // After one frame there must be exactly one clone, not one per frame.
        Host.Step();
        Assert.Equal(1, Count("Menu(Clone)"));
    }

    [Fact]
    public void SceneAndUrlLoaderSwitchesThePauseMenuOffLoadsTheSceneAndOpensUrls()
    {
        SceneAndURLLoader loader = null;
        Play.Scene(() =>
        {
            loader = Level.Obj("loader", null, 0f, 0f, null).AddComponent<SceneAndURLLoader>();
            Level.Obj("pause", loader.transform, 0f, 0f, null).AddComponent<PauseMenu>();
        }, start: false);
        // Registers the target scene that SceneLoad loads below.
        Host.Register("menu", () => Level.Obj("menu", null, 0f, 0f, null));
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // LoadURL's output is captured from the console. The finally block restores the real
        // output even if the call throws.
        Console.SetOut(output);
        try { loader.LoadURL("https://example.org/"); }
        finally { Console.SetOut(console); }
        Assert.Contains("https://example.org/", output.ToString());

        // Time is stopped first, so the assertion shows that SceneLoad itself sets it back to 1
        // before loading.
        Time.timeScale = 0f;
        loader.SceneLoad("menu");
        Assert.Equal(1f, Time.timeScale);
        // The load completes on the next step and destroys the loader along with the old scene.
        Host.Step();
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.False(loader);
        Assert.NotNull(GameObject.Find("menu"));
    }
}
