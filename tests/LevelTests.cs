/*
 * Plays game scenarios end to end. Each test builds a level with Play.Scene and the Level
 * builders, drives it with Host.Hold, Play.Press and timed steps or forces contacts with
 * Play.Touch, then checks cells, layers, materials, joints and the Global state. Assert.False on a
 * component or object relies on Object's bool conversion, so it means the object was destroyed.
 */
using System.Linq;
using FrameWork;
using Game;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// A core and its cells hang under one parent, so every Cell below the part's parent belongs to
    /// that side.
    /// </summary>
    static Cell[] Cells(Component part) { return part.transform.parent.GetComponentsInChildren<Cell>(); }

    [Theory]
    [InlineData(E_CellType.Scene)]
    [InlineData(E_CellType.Free)]
    public void ThePlayerCoreAbsorbsSceneAndFreeCells(E_CellType type)
    {
        Player player = null;
        Cell cell = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 0);
            cell = Level.SceneCell(0f, 2f);
            cell.type = type;
        });
        // Both source types end the same way: after 0.5 s of Up the cell has joined the core with
        // a spring of 3.
        Host.Hold(KeyCode.UpArrow);
        Play.Seconds(0.5f);
        Assert.Equal(E_CellType.Player, cell.Type);
        Assert.Equal(LayerMask.NameToLayer("Player_shell"), cell.gameObject.layer);
        Assert.Equal("player_shell", cell.GetComponent<MeshRenderer>().material.name);
        Assert.Same(player.transform.parent, cell.transform.parent);
        Assert.Same(player.GetComponent<Rigidbody>(), cell.Joint.connectedBody);
        Assert.Equal(3f, cell.Joint.spring);
    }

    [Fact]
    public void StartingCellsCountOnceTowardMaxCell()
    {
        Player player = null;
        Play.Scene(() =>
        {
            // Two starting cells and maxCell 3 leave room for one more, so only one of the two
            // scene cells joins and the count is 3. Not counting the starting cells would give 4,
            // and counting them twice would give 2.
            player = Level.Player(0f, 0f, 2);
            player.maxCell = 3;
            Level.SceneCell(-0.2f, 2f);
            Level.SceneCell(0.2f, 2f);
        });
        Host.Hold(KeyCode.UpArrow);
        Play.Seconds(0.5f);
        Assert.Equal(3, Cells(player).Length);
    }

    [Fact]
    public void PlayerAndEnemyCellsDestroyEachOtherAndTheWaveSlackensEnemySprings()
    {
        Player player = null;
        Enemy enemy = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 1);
            enemy = Level.Enemy(-3.6f, 0f, 1);
            enemy.GetComponent<Rigidbody>().isKinematic = true;
        });
        Cell enemyCell = Cells(enemy).Single();
        // Space is held for 1.2 s and then released. 6 frames later (0.12 s) the enemy spring is
        // 0, it is still 0 about 1.02 s after the release, and it is back to 3 at about 1.22 s.
        Host.Hold(KeyCode.Space);
        Play.Seconds(1.2f);
        Host.Hold();
        Host.Step(6);
        Assert.Equal(0f, enemyCell.Joint.spring);
        Play.Seconds(0.9f);
        Assert.Equal(0f, enemyCell.Joint.spring);
        Play.Seconds(0.2f);
        Assert.Equal(3f, enemyCell.Joint.spring);

        Cell playerCell = Cells(player).Single();
        Play.Touch(playerCell, enemyCell);
        Assert.False(playerCell);
        Assert.False(enemyCell);
        Assert.NotNull(GameObject.Find("destroy"));
    }

    [Fact]
    public void DangerWallsDestroySceneAndFreeCellsOnly()
    {
        Player player = null;
        Cell scene = null, free = null;
        GameObject wall = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 1);
            scene = Level.SceneCell(4f, 0f);
            free = Level.SceneCell(6f, 0f);
            free.type = E_CellType.Free;
            wall = Level.Wall(0f, -5f);
        });
        Cell playerCell = Cells(player).Single();
        foreach (Cell cell in new[] { scene, free, playerCell }) Play.Touch(cell, wall.transform);
        Assert.False(scene);
        Assert.False(free);
        Assert.True(playerCell);
    }

    [Fact]
    public void EatingAnEnemyCoreFreesItsCellsAndAFreeCellJoinsTheEnemyItTouches()
    {
        Player player = null;
        Enemy eaten = null, other = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 0);
            eaten = Level.Enemy(0f, 3f, 2);
            eaten.GetComponent<Rigidbody>().isKinematic = true;
            other = Level.Enemy(-20f, 0f, 0);
        });
        Cell[] cells = Cells(eaten);
        Host.Hold(KeyCode.UpArrow);
        Play.Seconds(0.6f);
        Assert.False(eaten);
        Assert.NotNull(player.F("cure"));
        foreach (Cell cell in cells)
        {
            Assert.Equal(E_CellType.Free, cell.Type);
            Assert.Equal(LayerMask.NameToLayer("shell"), cell.gameObject.layer);
            Assert.Equal("free_shell", cell.GetComponent<MeshRenderer>().material.name);
            Assert.Null(cell.transform.parent);
        }

        Play.Touch(cells[0], other);
        Assert.Same(other, cells[0].Owner);
        Assert.Equal(LayerMask.NameToLayer("Enemy_shell"), cells[0].gameObject.layer);
        Assert.Same(other.transform.parent, cells[0].transform.parent);
        Assert.Same(other.GetComponent<Rigidbody>(), cells[0].Joint.connectedBody);
    }

    [Fact]
    public void AFreeCellJoinsOnlyARegisteredEnemy()
    {
        Cell free = null;
        GameObject stranger = null;
        Play.Scene(() =>
        {
            Level.Player(0f, 0f, 0);
            free = Level.SceneCell(5f, 0f);
            free.type = E_CellType.Free;
            // stranger has the enemy core layer, a Rigidbody and a collider, but it is not made by
            // Level.Enemy, and the free cell that touches it stays unparented.
            stranger = Level.Obj("stranger", Level.Obj("group", null, -5f, 0f, null).transform, 0f, 0f, Constant.ENEMY_CORE);
            stranger.AddComponent<Rigidbody>();
            stranger.AddComponent<SphereCollider>();
        });
        Play.Touch(free, stranger.transform);
        Assert.Null(free.transform.parent);
    }

    [Fact]
    public void DyingReloadsTheLevelTwoSecondsLaterWithTheRestartMaskAndPlayResumes()
    {
        Player player = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 0);
            Level.Wall(0f, -2.5f);
        });
        GameObject mask = Global.UI.F("RestartMask");
        Host.Hold(KeyCode.DownArrow);
        // Down is held for at most 25 frames, and stepping stops on the death frame, so the checks
        // below count from that frame. The mask is off at 1.9 s, on at 2.1 s with a new player,
        // and off again at 2.7 s.
        for (int i = 0; i < 25 && player; i++) Host.Step();
        Host.Hold();
        Assert.False(player);
        Assert.NotNull(GameObject.Find("core_die"));
        Assert.True(Global.notStart);
        Play.Seconds(1.9f);
        Assert.False(mask.activeSelf);
        Play.Seconds(0.2f);
        Assert.True(mask.activeSelf);
        Assert.True(Global.Player);
        Play.Seconds(0.6f);
        Assert.False(mask.activeSelf);
        Assert.False(Global.notStart);
        Assert.Single(Object.FindObjectsOfType<CanvasUI>());
        Play.Near(Global.BornPos, Global.Player.transform.position);
    }

    [Theory]
    [InlineData(Constant.TAG_BULLET, null)]
    [InlineData("Untagged", Constant.ENEMY_CELL)]
    public void BulletsAndEnemyCellsKillThePlayerCore(string tag, string layer)
    {
        Player player = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 0);
            // The killer sits 2 units below the core. One case gives it only the bullet tag and
            // the other only the enemy cell layer, so either one alone kills the core.
            Level.Cell(null, 0f, -2f, layer).tag = tag;
        });
        Host.Hold(KeyCode.DownArrow);
        Play.Seconds(0.5f);
        Assert.False(player);
    }

    [Fact]
    public void CheckpointsSetTheSpawnPointAndF3RestartsAtTheBossGateWhichBringsTheBoss()
    {
        Boss boss = null;
        Play.Scene(() =>
        {
            Level.Player(0f, 0f, 0);
            // The plain checkpoint 2 units up is reached by 10 frames of Up. The boss gate at x 4
            // is off that path, so only F3 brings the player there.
            Level.Checkpoint("Checkpoint", 0f, 2f, false);
            Level.Checkpoint("BossGate", 4f, 0f, true);
            Level.Boss(0f, 30f, 1, 1);
        });
        Host.Hold(KeyCode.UpArrow);
        Host.Step(10);
        Host.Hold();
        Host.Step();
        Play.Near(new Vector3(0f, 2f, 0f), Global.BornPos);
        Assert.Null(GameObject.Find("Checkpoint/trigger"));

        // Right after F3 the boss's parent is inactive. 0.6 s later the player stands on the gate
        // at (4, 0), the boss's parent is active and the gate's trigger is gone.
        Play.Press(KeyCode.F3);
        boss = Global.Boss;
        Assert.False(boss.transform.parent.gameObject.activeSelf);
        Play.Seconds(0.6f);
        Play.Near(new Vector3(4f, 0f, 0f), Global.Player.transform.position);
        Assert.True(boss.transform.parent.gameObject.activeSelf);
        Assert.Null(GameObject.Find("BossGate/trigger"));
    }

    [Fact]
    public void TheEnemyWandersIsPulledBackChasesThePlayerInRangeAndWandersWhenItLeaves()
    {
        Player player = null;
        Enemy enemy = null;
        Play.Scene(() =>
        {
            player = Level.Player(0f, 0f, 0);
            enemy = Level.Enemy(-10f, 0f, 0);
            enemy.pursuitPorce = 10f;
        });
        enemy.GetComponent<Rigidbody>().isKinematic = true;
        ConstantForce force = enemy.GetComponent<ConstantForce>();
        Assert.Equal(30f, force.force.magnitude, 3);

        // At (-16, 1) the force is the plain offset back to the start (-10, 0), which is (6, -1)
        // and is not normalized. The random wander is not scheduled.
        enemy.transform.position = new Vector3(-16f, 1f, 0f);
        Host.Step();
        Play.Near(new Vector3(6f, -1f, 0f), force.force);
        Assert.False(enemy.IsInvoking("randomPoint"));

        enemy.transform.position = new Vector3(-10f, 0f, 0f);
        Host.Step();
        Assert.Equal(30f, force.force.magnitude, 3);

        // With the player 3 units away, after 2 frames the force is pursuitPorce 10 along the unit
        // direction to the player, which gives (10, 0). At 10 units away the enemy wanders again.
        player.transform.position = new Vector3(-7f, 0f, 0f);
        Host.Step(2);
        Play.Near(new Vector3(10f, 0f, 0f), force.force);

        player.transform.position = Vector3.zero;
        Host.Step();
        Assert.Equal(30f, force.force.magnitude, 3);
    }

    [Fact]
    public void TheBossIsBornWithItsEnemiesAndKeepsThemUpAwayFromThePlayer()
    {
        Player player;
        Boss boss = BossThroughItsGate(0, 1, out player);
        Assert.True(boss.gameObject.activeInHierarchy);
        Assert.Equal(3, SmallEnemies().Length);

        // On the middle spawn point.
        player.transform.position = boss.transform.position + new Vector3(0f, 8f, 0f);
        // Each of the 5 rounds clears every small enemy and needs all 3 back, each one at least 5
        // units from the player.
        for (int round = 0; round < 5; round++)
        {
            foreach (GameObject enemy in SmallEnemies()) Object.Destroy(enemy);
            // One replacement every checkTime.
            Play.Seconds(3.1f * boss.checkTime);
            Assert.Equal(3, SmallEnemies().Length);
            Assert.All(SmallEnemies(), e => Assert.True(Vector3.Distance(e.transform.position, player.transform.position) >= 5f));
        }
    }

    /// <summary>The player core walks into the boss gate just above it; the boss waits above that.</summary>
    static Boss BossThroughItsGate(int playerCells, int hardCells, out Player player)
    {
        Player built = null;
        Boss boss = null;
        Play.Scene(() =>
        {
            built = Level.Player(0f, 0f, playerCells);
            Level.Checkpoint("BossGate", 0f, 2f, true);
            boss = Level.Boss(0f, 10f, 1, hardCells);
        });
        Assert.Empty(SmallEnemies());
        Host.Hold(KeyCode.UpArrow);
        Host.Step(10);
        Host.Hold();
        player = built;
        return boss;
    }

    static GameObject[] SmallEnemies()
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == "Enemy(Clone)").Select(t => t.gameObject).ToArray();
    }

    [Fact]
    public void TheBossShellOpensAfterTheEasyCellsEachHitOnTheCoreBreaksOneAndTheBareCoreIsEatenToWin()
    {
        Player player;
        // Level.Boss with 1 and 2 gives 3 cells, one of them the easy cell on LAYER_E_CELL. The
        // player's 4 cells are spent one per touch below.
        Boss boss = BossThroughItsGate(4, 2, out player);
        Cell[] mine = Cells(player);
        Play.Seconds(1.1f);
        Animator anim = boss.transform.parent.GetComponent<Animator>();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("boss_outAtk01") || anim.GetCurrentAnimatorStateInfo(0).IsName("boss_outAtk02"));

        // A hit on the core does nothing while easy cells are left.
        Play.Touch(mine[0], boss);
        Assert.Equal(3, Cells(boss).Length);
        Cell easy = Cells(boss).Single(c => c.gameObject.layer == Constant.LAYER_E_CELL);
        Play.Touch(mine[1], easy);
        Assert.False(easy);
        // One frame after the last easy cell is gone, the animator is in boss_inAtk02, every
        // remaining cell's Rigidbody is dynamic and the core has no constraints.
        Host.Step();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("boss_inAtk02"));
        Assert.All(Cells(boss), c => Assert.False(c.Rigid.isKinematic));
        Assert.Equal(RigidbodyConstraints.None, boss.GetComponent<Rigidbody>().constraints);

        Renderer render = boss.GetComponent<Renderer>();
        // With the shell open, each hit on the core breaks one hard cell: 2 become 1 here, and 1
        // becomes 0 below. The renderer blinks within 10 frames of a hit.
        Play.Touch(mine[2], boss);
        Assert.Single(Cells(boss));
        bool blinked = false;
        for (int i = 0; i < 10; i++, Host.Step()) blinked |= !render.enabled;
        Assert.True(blinked);
        Assert.False(Global.isWin);

        Play.Touch(mine[3], boss);
        Assert.Empty(Cells(boss));
        Host.Step();
        Assert.True(render.enabled);
        // Once no cell is left, the bare core 1.2 units away is eaten on the next frame, which
        // sets isWin and shows the credits.
        player.transform.position = boss.transform.position + new Vector3(1.2f, 0f, 0f);
        Host.Step();
        Assert.True(Global.isWin);
        Assert.True(Global.Credits.activeSelf);
    }

    [Fact]
    public void TheTrapOpensItsGatesAfterFrequencyNumTimedReleasesAndClosesAfterTimeInterval()
    {
        Trap trap = null;
        Play.Scene(() =>
        {
            Level.Player(0f, 0f, 0);
            trap = Level.Trap(0f, 1f, 1f);
        });
        Animator gate = trap.F<Animator>("gate");
        Material material = trap.GetComponent<MeshRenderer>().material;
        Hit(trap);
        Hit(trap);
        Assert.False(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_open"));
        // The third release in a row opens the gate and turns the material red. About 0.6 s later,
        // some 1.1 s after that window opened, the gate has closed and the material is white
        // again.
        Hit(trap);
        Assert.True(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_open"));
        Assert.Equal(new Color(1f, 0f, 0f, 1f), material.color);
        Play.Seconds(0.6f);
        Assert.True(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_close"));
        Assert.Equal(new Color(1f, 1f, 1f, 1f), material.color);
    }

    [Fact]
    public void AMissedReleaseOrAnUnusedWindowResetsTheTrapsStreak()
    {
        Trap trap = null;
        Play.Scene(() =>
        {
            Level.Player(0f, 0f, 0);
            trap = Level.Trap(0f, 1f, 10f);
        });
        Animator gate = trap.F<Animator>("gate");
        Hit(trap);
        Hit(trap);
        // A Space press with no window open counts as a miss and resets the streak, so the two
        // hits after it make only 2 in a row.
        Play.Press(KeyCode.Space);
        Hit(trap);
        Hit(trap);
        Assert.False(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_open"));
        // A window that passes with no release also resets the streak, so the next hit starts a
        // new one and two more hits open the gate.
        trap.gameObject.SendMessage("playEvent");
        Play.Seconds(0.5f);
        Hit(trap);
        Assert.False(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_open"));
        Hit(trap);
        Hit(trap);
        Assert.True(gate.GetCurrentAnimatorStateInfo(0).IsName("gate1_open"));
    }

    /// <summary>The animation event opens a timing window, Space is released inside it, the window ends.</summary>
    static void Hit(Trap trap)
    {
        trap.gameObject.SendMessage("playEvent");
        Play.Press(KeyCode.Space);
        Play.Seconds(0.5f);
    }
}
