using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;

/// <summary>
/// Scene "1" built in code, part by part, as Unity builds it from the scene file: the scene's
/// serialized fields are set here, before Awake.
/// </summary>
public static class Level
{
    /// <summary>The whole level: each part lies in its own direction from the player's start.</summary>
    public static void Build()
    {
        Basics();
        Player(0f, 0f, 2);
        SceneCell(3f, 0f);
        SceneCell(4f, 0f);
        Wall(0f, -8f);
        Enemy(-14f, 0f, 4);
        Checkpoint("Checkpoint", -6f, 6f, false);
        Checkpoint("BossGate", 0f, 10f, true);
        Boss(0f, 22f, 4, 3);
        Trap(7f, 7f, 3);
        Cannon(14f, -4f, -1f);
    }

    /// <summary>Main Camera, Credits and the Canvas with its start mask, restart mask and pause panel.</summary>
    public static void Basics()
    {
        GameObject cam = Obj("Main Camera", null, 0f, 0f, null);
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Obj("Credits", null, 0f, 0f, null);
        GameObject canvas = Obj("Canvas", null, 0f, 0f, null);
        foreach (string panel in new[] { "StartMask", "RestartMask", "Esc" }) Obj(panel, canvas.transform, 0f, 0f, null);
        canvas.AddComponent<CanvasUI>();
    }

    /// <summary>The player group: the core with its wave, and jointed cells to its sides.</summary>
    public static Player Player(float x, float y, int cells)
    {
        GameObject group = Obj("Player", null, x, y, null);
        GameObject core = Obj("core", group.transform, 0f, 0f, Constant.PLAYER_CORE);
        core.AddComponent<Rigidbody>();
        Sphere(core, 0.5f, false);
        Sphere(Obj("wave", core.transform, 0f, 0f, Constant.PLAYER_WAVE), 0.5f, false);
        for (int i = 0; i < cells; i++) Cell(group.transform, i % 2 == 0 ? -1.2f : 1.2f, -1.2f * (i / 2), Constant.PLAYER_CELL);
        return core.AddComponent<Player>();
    }

    public static Cell SceneCell(float x, float y) { return Cell(null, x, y, Constant.FREE_CELL).AddComponent<Cell>(); }

    /// <summary>An enemy core with its trigger range, cells around it and a square area of side 8.</summary>
    public static Enemy Enemy(float x, float y, int cells)
    {
        GameObject group = Obj("Enemy", null, x, y, null);
        GameObject core = Obj("core", group.transform, 0f, 0f, Constant.ENEMY_CORE);
        core.AddComponent<Rigidbody>().mass = 10f;
        Sphere(core, 0.5f, false);
        core.AddComponent<ConstantForce>();
        Sphere(Obj("range", core.transform, 0f, 0f, null), 4f, true);
        for (int i = 0; i < cells; i++) Cell(group.transform, i < 2 ? 1.2f - 2.4f * i : 0f, i < 2 ? 0f : 1.2f - 2.4f * (i - 2), null);
        // Enemy compares the area's points with its world position.
        PolygonCollider2D area = Obj("area", group.transform, 0f, 0f, null).AddComponent<PolygonCollider2D>();
        area.points = new[] { new Vector2(x - 4f, y - 4f), new Vector2(x + 4f, y - 4f), new Vector2(x + 4f, y + 4f), new Vector2(x - 4f, y + 4f) };
        Enemy enemy = core.AddComponent<Enemy>();
        enemy.type = UnitAI.UnitType.ENEMY;
        Host.Set(enemy, "enemyArea", area);
        return enemy;
    }

    public static GameObject Wall(float x, float y)
    {
        GameObject wall = Obj("Wall", null, x, y, null);
        wall.tag = Constant.TAG_DANGER;
        Sphere(wall, 1f, false);
        return wall;
    }

    /// <summary>A spawn point with its BornTrigger; with boss, entering it brings the boss.</summary>
    public static BornTrigger Checkpoint(string name, float x, float y, bool boss)
    {
        GameObject trigger = Obj("trigger", Obj(name, null, x, y, null).transform, 0f, 0f, null);
        Sphere(trigger, 1f, true);
        BornTrigger born = trigger.AddComponent<BornTrigger>();
        born.bossBorn = boss;
        return born;
    }

    /// <summary>The boss group: its Animator, the inner core, three enemy spawn points, easy and hard cells.</summary>
    public static Boss Boss(float x, float y, int easy, int hard)
    {
        GameObject group = Obj("Boss", null, x, y, null);
        group.AddComponent<Animator>();
        GameObject core = Obj("core", group.transform, 0f, 0f, Constant.BOSS_CORE);
        core.AddComponent<Rigidbody>();
        Sphere(core, 1f, false);
        core.AddComponent<MeshRenderer>();
        GameObject points = Obj("EnemyBornPoint", group.transform, 0f, 0f, null);
        for (int i = 0; i < 3; i++) Obj("point", points.transform, 8f * i - 8f, i == 1 ? 8f : 4f, null);
        Ring(group.transform, easy, 2.5f, Constant.ENEMY_CELL);
        Ring(group.transform, hard, 1.6f, null);
        return core.AddComponent<Boss>();
    }

    /// <summary>A trap that catches the player core, with one gate.</summary>
    public static Trap Trap(float x, float y, float timeInterval)
    {
        GameObject go = Obj("Trap", null, x, y, null);
        Sphere(go, 1.5f, true);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Animator>();
        GameObject gate = Obj("gate", go.transform, 0f, 2f, null);
        gate.AddComponent<MeshRenderer>();
        Trap trap = go.AddComponent<Trap>();
        trap.type = UnitAI.UnitType.TRAP;
        Host.Set(trap, "timeErrorRange", 0.2f);
        Host.Set(trap, "timeInterval", timeInterval);
        Host.Set(trap, "trapSwitch", new List<Animator> { gate.AddComponent<Animator>() });
        Host.Set(trap, "tartetColor", new Color(1f, 0f, 0f, 1f));
        return trap;
    }

    /// <summary>A cannon whose muzzle lies one unit along x (dx = 1 or -1); its bullet is a prefab.</summary>
    public static Cannon Cannon(float x, float y, float dx)
    {
        GameObject go = Obj("Cannon", null, x, y, null);
        GameObject muzzle = Obj("muzzle", go.transform, dx, 0f, null);
        GameObject bullet = Host.Prefab(new GameObject("Bullet"));
        bullet.tag = Constant.TAG_BULLET;
        bullet.AddComponent<Rigidbody>();
        Sphere(bullet, 0.2f, false);
        Cannon cannon = go.AddComponent<Cannon>();
        cannon.type = UnitAI.UnitType.CANNON;
        Host.Set(cannon, "bullet", bullet);
        Host.Set(cannon, "bornPos", muzzle.transform);
        Host.Set(cannon, "force", 50f);
        return cannon;
    }

    public static GameObject Obj(string name, Transform parent, float x, float y, string layer)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>A cell as the scene holds it: rigidbody, collider, spring joint and renderer.</summary>
    public static GameObject Cell(Transform parent, float x, float y, string layer)
    {
        GameObject cell = Obj("cell", parent, x, y, layer);
        cell.AddComponent<Rigidbody>();
        Sphere(cell, 0.3f, false);
        cell.AddComponent<SpringJoint>();
        cell.AddComponent<MeshRenderer>();
        return cell;
    }

    static void Ring(Transform parent, int count, float radius, string layer)
    {
        for (int i = 0; i < count; i++)
        {
            double angle = 2 * System.Math.PI * i / count;
            Cell(parent, radius * (float)System.Math.Cos(angle), radius * (float)System.Math.Sin(angle), layer);
        }
    }

    static void Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
    }

    /// <summary>One line: time, player, enemies, boss phase, started, paused, credits.</summary>
    public static string Status()
    {
        string player = Global.Player ? string.Format("player={0} cells={1}", Global.Player.transform.position,
            Global.Player.transform.parent.GetComponentsInChildren<Cell>().Count(c => c.Type == E_CellType.Player)) : "player=dead";
        string boss = !Global.Boss ? "none" : Global.isWin ? "won" : !Global.Boss.gameObject.activeInHierarchy ? "hidden" : BossPhase();
        return string.Format("t={0:F2} {1} enemies={2} boss={3} started={4} paused={5} credits={6}", Time.time, player,
            Global.AllEnemies.Values.Count(e => e), boss, Yes(!Global.notStart), Yes(Time.timeScale == 0f), Yes(Global.Credits && Global.Credits.activeSelf));
    }

    static string BossPhase()
    {
        Cell[] cells = Global.Boss.transform.parent.GetComponentsInChildren<Cell>();
        int easy = cells.Count(c => c.gameObject.layer == Constant.LAYER_E_CELL);
        return easy > 0 ? "easy:" + easy : cells.Length > 0 ? "hard:" + cells.Length : "open";
    }

    static string Yes(bool value) { return value ? "yes" : "no"; }
}
