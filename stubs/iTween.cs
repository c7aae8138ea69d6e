// Stand-in for iTween, the tweening plug-in: ValueTo runs a value from "from" to "to" over "time"
// after "delay" and sends it to the "onupdate" method of "onupdatetarget" every frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    // A new tween on an object takes the place of the one it had.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Destroy(target.GetComponent<iTween>());
        target.AddComponent<iTween>().args = args;
    }

    float Number(string key)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Number("time") > 0 ? Math.Clamp((elapsed - Number("delay")) / Number("time"), 0, 1) : 1;
        if (elapsed < Number("delay"))
            return;
        if ("easeOutCubic".Equals(args["easeType"]))
            t = 1 - (1 - t) * (1 - t) * (1 - t);
        GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
        receiver.SendMessage((string)args["onupdate"], Number("from") + (Number("to") - Number("from")) * t);
        if (t >= 1)
            Destroy(this);
    }
}
