// Small working replacement for the iTween tweening library, written from the game's calls: each tween is a
// component on its target, moved on by the engine's frames; the camera fade is the overlay cameraFade.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutSine }

    public enum LoopType { none }

    public static GameObject cameraFade;

    string kind;
    Hashtable args;
    float begin, from, done;

    public static Hashtable Hash(params object[] pairs)
    {
        var hash = new Hashtable();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            hash[pairs[i]] = pairs[i + 1];
        }
        return hash;
    }

    public static void MoveAdd(GameObject target, Hashtable args) => Add(target, "move", args);
    public static void ScaleAdd(GameObject target, Hashtable args) => Add(target, "scale", args);
    public static void FadeTo(GameObject target, Hashtable args) => Add(target, "fade", args);
    public static void ValueTo(GameObject target, Hashtable args) => Add(target, "value", args);
    public static void Stop(GameObject target) => target.components.OfType<iTween>().ToList().ForEach(Destroy);

    public static void CameraFadeAdd()
    {
        if (cameraFade == null || cameraFade.destroyed)
        {
            cameraFade = new GameObject("iTween Camera Fade");
            cameraFade.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        }
    }

    public static void CameraFadeFrom(float amount, float time)
    {
        Tint(Overlay, Overlay.color, amount);
        FadeTo(cameraFade, Hash("to", 0, "time", time));
    }

    public static void CameraFadeTo(float amount, float time) => CameraFadeTo(Hash("amount", amount, "time", time));

    public static void CameraFadeTo(Hashtable args)
    {
        args["to"] = args["amount"];
        FadeTo(cameraFade, args);
    }

    public static void CameraFadeSwap(Color color) => Tint(Overlay, color, Overlay.color.a);
    static SpriteRenderer Overlay => cameraFade.GetComponent<SpriteRenderer>();
    static void Tint(SpriteRenderer sprite, Color color, float alpha) => sprite.color = new Color(color.r, color.g, color.b, alpha);

    /// <summary>
    /// Returns the colour itself, where real iTween builds a Texture2D of that colour.
    /// </summary>
    public static Color CameraTexture(Color color) => color;
    /// <summary>The overlay's depth is its z position.</summary>
    public static void CameraFadeDepth(float depth) => cameraFade.transform.position = new Vector3(0, 0, depth);
    static float Number(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

    static void Add(GameObject target, string kind, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.begin = Time.time + Number(args, "delay", 0);
        tween.from = kind != "fade" ? Number(args, "from", 0) : target.GetComponentsInChildren<SpriteRenderer>().Select(s => s.color.a).FirstOrDefault();
        tween.Update();
    }

    void Update()
    {
        if (Time.time < begin)
        {
            return;
        }
        float time = Number(args, "time", 1);
        float p = time > 0 ? Math.Min(1, (Time.time - begin) / time + 1e-4f) : 1;
        // Any easetype other than easeInOutSine runs linear here, whereas real iTween defaults to
        // easeOutExpo when no easetype is given.
        float e = "easeInOutSine".Equals(args["easetype"]?.ToString()) ? (float)(1 - Math.Cos(Math.PI * p)) / 2 : p;
        float value = from + (Number(args, "to", 0) - from) * e;
        if (kind == "move")
        {
            transform.position += (Vector3)args["amount"] * (e - done);
        }
        else if (kind == "scale")
        {
            transform.localScale += (Vector3)args["amount"] * (e - done);
        }
        else if (kind == "fade")
        {
            foreach (var sprite in gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                Tint(sprite, sprite.color, value);
            }
        }
        else
        {
            gameObject.SendMessage((string)args["onupdate"], value);
        }
        done = e;
        if (p >= 1)
        {
            Destroy(this);
            if (args["oncomplete"] != null)
            {
                ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage((string)args["oncomplete"]);
            }
        }
    }
}
