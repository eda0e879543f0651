/*
 * Checks the FrameWork helpers in scenes built with Play.Scene(start: false). The tests cover
 * delayed calls across a pause and a scene load, lookups by name and by component on a small
 * hierarchy, and per-axis transform, layer and reparent edits. Objects are made inside the
 * Play.Scene callback and read back through captured locals, and the timing counts treat each
 * Host.Step frame as 0.02 s of unscaled time.
 */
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
        // 48 frames are 0.96 s, short of the 1 s delay, and 52 frames are 1.04 s. With timeScale 0
        // only unscaled time moves, and destroying the player does not cancel the call.
        Host.Step(48);
        Assert.Equal(0, calls);
        Host.Step(4);
        Assert.Equal(1, calls);
        // A scene load does not stop it.
        Application.LoadLevel(Constant.SCENE_NAME);
        // 98 frames (1.96 s) are still short of the 2 s call. 102 frames (2.04 s) add its 10, and
        // 100 more frames show that neither call repeats.
        Host.Step(46);
        Assert.Equal(1, calls);
        Host.Step(4);
        Assert.Equal(11, calls);
        Host.Step(100);
        Assert.Equal(11, calls);
    }
}

public class FrameWorkHelperTests
{
    [Fact]
    public void FindAndComponentHelpersOnGameObjectsTransformsAndBehaviours()
    {
        // root holds a, b and c, a holds a1, and b holds b1. Rigidbodies are on a and b1,
        // SphereColliders on a1 and b, and mono is the EventSystem on a.
        GameObject root = null, a = null, a1 = null, b = null, b1 = null, c = null;
        Play.Scene(() =>
        {
            root = Level.Obj("root", null, 0f, 0f, null);
            a = Level.Obj("a", root.transform, 0f, 0f, null);
            a1 = Level.Obj("a1", a.transform, 0f, 0f, null);
            b = Level.Obj("b", root.transform, 0f, 0f, null);
            b1 = Level.Obj("b1", b.transform, 0f, 0f, null);
            c = Level.Obj("c", root.transform, 0f, 0f, null);
            a.AddComponent<Rigidbody>();
            a.AddComponent<UnityEngine.EventSystems.EventSystem>();
            a1.AddComponent<SphereCollider>();
            b.AddComponent<SphereCollider>();
            b1.AddComponent<Rigidbody>();
        }, start: false);
        MonoBehaviour mono = a.Get<UnityEngine.EventSystems.EventSystem>();

        Assert.Same(a1, root.F("a/a1"));
        Assert.Null(root.F("a1"));
        Assert.Same(a1.Get<SphereCollider>(), root.transform.F<SphereCollider>("a/a1"));
        Assert.Same(b1.transform, root.transform.FCBN("b1"));
        Assert.Null(root.transform.FCBN("d"));

        Assert.Same(a.Get<Rigidbody>(), root.GetChild<Rigidbody>());
        Assert.Equal(2, root.transform.GetChildren<Rigidbody>().Length);
        Assert.Same(a.Get<Rigidbody>(), a1.GetParent<Rigidbody>());
        // The WithoutChildren forms look only at the siblings themselves. From a that means b and
        // c, so b's collider is found, but the Rigidbody on b1 under b is not.
        Assert.Same(b.Get<SphereCollider>(), mono.GetSiblingWithoutChildren<SphereCollider>());
        Assert.Null(mono.GetSiblingWithoutChildren<Rigidbody>());
        Assert.Equal(new[] { a.Get<Rigidbody>() }, b.transform.GetSiblingsWithoutChildren<Rigidbody>());
        // The plain forms search everything under the parent, including the object's own subtree.
        // From a, the colliders on a1 and b make 2.
        Assert.Equal(2, mono.GetSiblings<SphereCollider>().Length);
        // Neither the object's own component nor its parent's.
        Assert.Same(b1.Get<Rigidbody>(), mono.GetSibling<Rigidbody>());
        Assert.Equal(new[] { b1.Get<Rigidbody>() }, a.GetSiblings<Rigidbody>());
        Assert.Null(a1.transform.GetSibling<Rigidbody>());

        Assert.True(root.H("a/a1"));
        Assert.False(mono.H("a2"));
        Assert.True(a.transform.H<Rigidbody>());
        Assert.False(c.H<Rigidbody>());

        // addCmpt returns a component that is already present (a's Rigidbody, reached through
        // mono) and adds one only when none is there, so c ends up with a single Rigidbody.
        // GetChildren on c finding it shows that the object itself is included.
        Assert.Same(a.Get<Rigidbody>(), mono.addCmpt<Rigidbody>());
        Rigidbody added = c.addCmpt<Rigidbody>();
        Assert.Same(added, c.addCmpt<Rigidbody>());
        Assert.Same(added, c.transform.addCmpt<Rigidbody>());
        Assert.Single(c.GetChildren<Rigidbody>());
    }

    [Fact]
    public void TransformEditsSetOneAxisLayerAWholeSubtreeAndReparentKeepingOrResettingTheLocalTransform()
    {
        GameObject parent = null, child = null, other = null;
        Play.Scene(() =>
        {
            parent = Level.Obj("parent", null, 10f, 0f, null);
            child = Level.Obj("child", parent.transform, 1f, 2f, null);
            Level.Obj("grandchild", child.transform, 0f, 0f, null);
            other = Level.Obj("other", null, -5f, 0f, null);
        }, start: false);
        parent.transform.localEulerAngles = new Vector3(5f, 0f, 10f);
        Transform t = child.transform;
        t.CLP(1, 5f);
        Play.Near(new Vector3(1f, 5f, 0f), t.localPosition);
        t.CGP(0, 4f);
        Play.Near(new Vector3(-6f, 5f, 0f), t.localPosition);
        // The angles add per axis here: global z 100 is the parent's 10 plus local 90, and local x
        // 25 is global 30 minus the parent's 5.
        t.CLR(2, 90f);
        t.CGR(0, 30f);
        Play.Near(new Vector3(30f, 0f, 100f), t.eulerAngles);
        Play.Near(new Vector3(25f, 0f, 90f), t.localEulerAngles);
        Assert.Throws<System.IndexOutOfRangeException>(() => t.CLP(3, 1f));

        parent.transform.setLayer(8);
        Assert.All(parent.GetComponentsInChildren<Transform>(), x => Assert.Equal(8, x.gameObject.layer));

        t.localScale = new Vector3(2f, 2f, 2f);
        // By default setParent keeps the local position, angles and scale of 2 under the new
        // parent. With false they reset to zero, zero and one.
        child.setParent(other.transform);
        Play.Near(new Vector3(-6f, 5f, 0f), t.localPosition);
        Play.Near(new Vector3(25f, 0f, 90f), t.localEulerAngles);
        Play.Near(new Vector3(2f, 2f, 2f), t.localScale);
        child.setParent(parent.transform, false);
        Play.Near(Vector3.zero, t.localPosition);
        Play.Near(Vector3.zero, t.localEulerAngles);
        Play.Near(Vector3.one, t.localScale);
        Assert.Same(parent.transform, t.parent);
    }
}
