// Stand-in for LeanTween (the tweening library): the LeanTween entry points that start tweens on
// transforms, canvas groups, uGUI graphics, legacy GUI rects (LTRect) and plain values, and the ease
// names (LeanTweenType). Tweens run over game time on the player loop, once a frame after the
// coroutines (see LTDescr); PlayerLoop.Reset drops them all.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The ease names the game uses. Every ease runs as a plain linear ease here.
public enum LeanTweenType
{
    easeInCirc,
    easeInCubic,
    easeInExpo,
    easeInOutCubic,
    easeInSine,
    easeOutBack,
    easeOutBounce,
    easeOutCirc,
    easeOutCubic,
    easeOutExpo,
    easeOutSine
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static int s_LastId;

    static LeanTween()
    {
        PlayerLoop.Updated += Update;
        PlayerLoop.Cleared += Clear;
    }

    // The library sizes its tween pool here; this stand-in has no fixed pool, so any number run.
    public static void init(int maxSimultaneousTweens)
    {
    }

    // Drives only the onUpdate callback, from one number to another.
    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, () => new Vector3(from, 0f, 0f), v => { }, new Vector3(to, 0f, 0f), time, false);
    }

    // Moves the object's world position.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.position, v => t.position = v, to, time, false);
    }

    // Moves a uGUI element's anchored position.
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform, () => rectTransform.anchoredPosition3D, v => rectTransform.anchoredPosition3D = v, to, time, false);
    }

    // Moves a legacy GUI rect's x and y.
    public static LTDescr move(LTRect ltRect, Vector2 to, float time)
    {
        return Add(null, () => new Vector3(ltRect.x, ltRect.y, 0f), v =>
        {
            ltRect.x = v.x;
            ltRect.y = v.y;
        }, new Vector3(to.x, to.y, 0f), time, false);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.localPosition.y, 0f, 0f), v =>
        {
            Vector3 p = t.localPosition;
            p.y = v.x;
            t.localPosition = p;
        }, new Vector3(to, 0f, 0f), time, false);
    }

    // Scales the object's local scale.
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localScale, v => t.localScale = v, to, time, false);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform, () => rectTransform.localScale, v => rectTransform.localScale = v, to, time, false);
    }

    // Resizes a legacy GUI rect: its width and height go to the vector's x and y.
    public static LTDescr scale(LTRect ltRect, Vector2 to, float time)
    {
        return Add(null, () => new Vector3(ltRect.width, ltRect.height, 0f), v =>
        {
            ltRect.width = v.x;
            ltRect.height = v.y;
        }, new Vector3(to.x, to.y, 0f), time, false);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.localScale.y, 0f, 0f), v =>
        {
            Vector3 s = t.localScale;
            s.y = v.x;
            t.localScale = s;
        }, new Vector3(to, 0f, 0f), time, false);
    }

    // Turns the object to the given world Euler angles.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.eulerAngles, v => t.eulerAngles = v, to, time, true);
    }

    // Turns a uGUI element in its plane: its local z angle goes to the given angle.
    public static LTDescr rotate(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform, () => new Vector3(rectTransform.localEulerAngles.z, 0f, 0f), v =>
        {
            Vector3 e = rectTransform.localEulerAngles;
            e.z = v.x;
            rectTransform.localEulerAngles = e;
        }, new Vector3(to, 0f, 0f), time, true);
    }

    // Turns the object to the given local Euler angles.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localEulerAngles, v => t.localEulerAngles = v, to, time, true);
    }

    // Fades the uGUI graphics (Image, Text, ...) on the element: the alpha of their colour.
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform, () =>
        {
            Graphic[] graphics = rectTransform.GetComponents<Graphic>();
            return new Vector3(graphics.Length > 0 ? graphics[0].color.a : 1f, 0f, 0f);
        }, v =>
        {
            foreach (Graphic g in rectTransform.GetComponents<Graphic>())
            {
                Color c = g.color;
                c.a = v.x;
                g.color = c;
            }
        }, new Vector3(to, 0f, 0f), time, false);
    }

    // Fades a legacy GUI rect: its alpha, which the drawing code reads.
    public static LTDescr alpha(LTRect ltRect, float to, float time)
    {
        return Add(null, () => new Vector3(ltRect.alpha, 0f, 0f), v => ltRect.alpha = v.x, new Vector3(to, 0f, 0f), time, false);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup, () => new Vector3(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x, new Vector3(to, 0f, 0f), time, false);
    }

    // Stops the tween with that uniqueId without completing it.
    public static void cancel(int uniqueId)
    {
        foreach (LTDescr tween in s_Tweens.ToArray())
        {
            if (tween.uniqueId == uniqueId)
            {
                Remove(tween);
            }
        }
    }

    // True while the tween with that uniqueId waits on its delay or runs.
    public static bool isTweening(int uniqueId)
    {
        foreach (LTDescr tween in s_Tweens)
        {
            if (tween.uniqueId == uniqueId)
            {
                return true;
            }
        }
        return false;
    }

    private static LTDescr Add(UnityEngine.Object owner, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time, bool angles)
    {
        var tween = new LTDescr(++s_LastId, owner, get, set, to, time, angles);
        s_Tweens.Add(tween);
        return tween;
    }

    internal static void Remove(LTDescr tween)
    {
        tween.m_Removed = true;
        s_Tweens.Remove(tween);
    }

    // Once a frame: every tween that was running when the pass began takes its step; one that a
    // callback cancelled is skipped, one started by a callback waits for the next frame. An
    // exception in a callback is logged and ends that tween, as the engine would log it.
    private static void Update()
    {
        foreach (LTDescr tween in s_Tweens.ToArray())
        {
            if (tween.m_Removed)
            {
                continue;
            }
            try
            {
                tween.Update();
            }
            catch (Exception e)
            {
                Remove(tween);
                Debug.LogException(e);
            }
        }
    }

    private static void Clear()
    {
        foreach (LTDescr tween in s_Tweens)
        {
            tween.m_Removed = true;
        }
        s_Tweens.Clear();
    }
}
