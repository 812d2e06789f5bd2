// Stand-in for the iTween plug-in: MoveTo and ScaleTo tween an object linearly over "time" seconds
// of scaled time, then send "oncomplete" to "oncompletetarget". One tween runs on an object at a time.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutBack, easeInBack }

    Hashtable args;
    bool scale, local;
    Vector3 from, to;
    float elapsed, duration;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    /// <summary>
    /// Keys other than islocal, time, x, y, z, oncomplete and oncompletetarget are ignored, among
    /// them iTween's easetype, delay and oncompleteparams, which the plug-in honours.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, bool scale)
    {
        foreach (var running in target.GetComponents<iTween>()) Destroy(running);
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scale = scale;
        tween.local = args["islocal"] is bool b && b;
        tween.duration = args.Contains("time") ? Number(args["time"]) : 1;
        tween.from = tween.to = tween.Current;
        if (args.Contains("x")) tween.to.x = Number(args["x"]);
        if (args.Contains("y")) tween.to.y = Number(args["y"]);
        if (args.Contains("z")) tween.to.z = Number(args["z"]);
    }

    static float Number(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }

    Vector3 Current
    {
        get { return scale ? transform.localScale : local ? transform.localPosition : transform.position; }
        set
        {
            if (scale) transform.localScale = value;
            else if (local) transform.localPosition = value;
            else transform.position = value;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        Current = from + (to - from) * k;
        if (k < 1) return;
        Destroy(this);
        if (args.Contains("oncomplete"))
            ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage((string)args["oncomplete"]);
    }
}
