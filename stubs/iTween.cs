// Stand-in for the iTween animation library: ScaleTo and ColorTo with linear easing, run by an
// iTween component on the target, then the "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutExpo }
    public enum NamedValueColor { _Color }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>After "delay", the localScale goes to "scale" over "time".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 from = Vector3.zero, to = (Vector3)args["scale"];
        run(target, args, () => from = target.transform.localScale, t => target.transform.localScale = from + (to - from) * t);
    }

    /// <summary>The renderer's material colour (with "includechildren" its children's too) goes to "color" over "time".</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        Color to = (Color)args["color"];
        // Children are included only on an explicit true here, while iTween's ColorTo includes
        // them by default.
        Renderer[] renderers = args["includechildren"] is true ? target.GetComponentsInChildren<Renderer>() : new[] { target.GetComponent<Renderer>() };
        Color[] from = new Color[renderers.Length];
        run(target, args, () =>
        {
            for (int i = 0; i < renderers.Length; i++) from[i] = renderers[i].material.color;
        }, t =>
        {
            for (int i = 0; i < renderers.Length; i++) renderers[i].material.color = Color.lerp(from[i], to, t);
        });
    }

    static void run(GameObject target, Hashtable args, Action begin, Action<float> apply)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.StartCoroutine(tween.play(args, begin, apply));
    }

    IEnumerator play(Hashtable args, Action begin, Action<float> apply)
    {
        yield return new WaitForSeconds(number(args, "delay"));
        begin();
        float time = number(args, "time"), elapsed = 0f;
        do
        {
            yield return null;
            elapsed += Time.deltaTime;
            apply(time > 0f ? Math.Min(elapsed / time, 1f) : 1f);
        } while (elapsed < time);
        Destroy(this);
        GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
        if (args["oncomplete"] is string message) receiver.SendMessage(message, args["oncompleteparams"]);
    }

    /// <summary>
    /// A missing "time" gives 0 here, so the end value is set on the first frame, while iTween's
    /// default time is one second.
    /// </summary>
    static float number(Hashtable args, string key) { return args[key] == null ? 0f : Convert.ToSingle(args[key]); }
}
