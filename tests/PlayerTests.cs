/*
 * Checks the player's start sequence, movement and sonar pulse. Each test holds keys through Host,
 * steps 0.02 s frames, and then reads the mask's scale, the player and camera positions, and the
 * wave collider's radius.
 */
using FrameWork;
using Game;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void LevelStartShrinksTheMaskThenPlayBeginsAndTheCameraFollows()
    {
        Player player = null;
        Play.Scene(() => player = Level.Player(2f, 1f, 0), start: false);
        GameObject mask = GameObject.Find("Canvas/StartMask");
        // 100 frames: the start mask is still full size and play has not begun.
        Play.Seconds(2f);
        Assert.True(Global.notStart);
        Play.Near(Vector3.one, mask.transform.localScale);
        // 20 more frames make 2.4 s, the same lead-in that Scene runs by default. By then the mask
        // has shrunk to zero and play has started.
        Play.Seconds(0.4f);
        Play.Near(Vector3.zero, mask.transform.localScale);
        Assert.False(Global.notStart);

        Host.Hold(KeyCode.RightArrow);
        Play.Seconds(1f);
        Assert.True(player.transform.position.x > 5f);
        // The camera keeps a fixed offset of (-2, -1, -10) from the player as the player moves.
        Play.Near(player.transform.position + new Vector3(-2f, -1f, -10f), Camera.main.transform.position);
    }

    [Fact]
    public void ArrowsAndWasdMoveThePlayerAndLeftShiftMakesItFaster()
    {
        Player player = null;
        // The default start runs the 2.4 s lead-in, so the held keys move the player at once.
        Play.Scene(() => player = Level.Player(0f, 0f, 0));
        Host.Hold(KeyCode.UpArrow);
        Play.Seconds(1f);
        Host.Hold(KeyCode.A, KeyCode.LeftShift);
        Play.Seconds(1f);
        Host.Hold();
        Host.Step();
        // 4 a second up, then 6 a second left (one frame of each speed carries over into the next hold).
        Play.Near(new Vector3(-6f, 4f, 0f), player.transform.position, 0.2f);
    }

    [Fact]
    public void SonarPulseChargesReleasesGrowsOverReleaseFramesAndResets()
    {
        Player player = null;
        Play.Scene(() => player = Level.Player(0f, 0f, 0));
        SphereCollider wave = player.F<SphereCollider>("wave");

        Host.Hold(KeyCode.Space);
        // 60 charging frames keep the radius at 0.3 and show the fullPower marker.
        Play.Seconds(1.2f);
        Assert.Equal(0.3f, wave.radius, 3);
        Assert.NotNull(GameObject.Find("fullPower"));
        Host.Hold();
        Host.Step();
        // Full charge over 5 frames: (0.5 + 1 x (2 - 0.5)) / 5 = 0.4 a frame from the resting 0.5.
        Assert.Equal(0.9f, wave.radius, 3);
        // Four more frames of 0.4 each take 0.9 to 2.5 on the fifth release frame.
        Host.Step(4);
        Assert.Equal(2.5f, wave.radius, 3);
        Assert.NotNull(GameObject.Find("core_wave"));
        Assert.Null(GameObject.Find("fullPower"));
        // On the frame after the release ends, the radius returns to its resting 0.5.
        Host.Step();
        Assert.Equal(0.5f, wave.radius, 3);

        // A short charge plays the small wave.
        Host.Hold(KeyCode.Space);
        // Ten frames count as a short charge.
        Play.Seconds(0.2f);
        Host.Hold();
        Host.Step(2);
        Assert.NotNull(GameObject.Find("core_waveSmall"));
        Assert.Null(GameObject.Find("fullPower"));
    }
}
