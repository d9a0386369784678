// Stand-in for the iTween tweening library: Hash and ValueTo, the members the game calls. The
// tween runs on its target over frames: after the delay it goes from "from" to "to" in "time"
// seconds, sending "onUpdate" by name each frame with a value of the type of "from".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable _Args;
    private float _Timer;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (var i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>()._Args = args;
    }

    private float Arg(string key, float defaultValue)
    {
        return _Args.ContainsKey(key) ? Convert.ToSingle(_Args[key]) : defaultValue;
    }

    void Update()
    {
        _Timer += Time.deltaTime;
        var time = Arg("time", 1f);
        var elapsed = _Timer - Arg("delay", 0f);
        if (elapsed < 0f) return;
        var t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        var value = Mathf.Lerp(Arg("from", 0f), Arg("to", 0f), t);
        gameObject.SendMessage((string)_Args["onUpdate"], _Args["from"] is int ? (object)Mathf.RoundToInt(value) : value, SendMessageOptions.DontRequireReceiver);
        if (t >= 1f) Destroy(this);
    }
}
