// Stand-in for LeanTween's LTDescr: one tween, returned by the LeanTween calls, with the chained
// setters the game uses. It waits its delay on game time, then takes its start value from the target
// and goes to the end value over its duration (a linear ease, whatever ease is set), calling onUpdate
// each frame; at the end it sets the end value and calls onComplete once, also when the duration is
// 0. A ping-pong tween goes there and back the given number of times (forever if 0 or less). A tween
// whose target object is destroyed is dropped without completing.
using System;
using UnityEngine;

public class LTDescr
{
    private readonly UnityEngine.Object m_Owner;
    private readonly Func<Vector3> m_Get;
    private readonly Action<Vector3> m_Set;
    private readonly Vector3 m_To;
    private readonly float m_Time;
    private readonly bool m_Angles;
    private readonly float m_StartTime;
    private float m_Delay;
    private bool m_Started;
    private Vector3 m_From;
    private bool m_PingPong;
    private int m_Loops;
    private Action<float> m_OnUpdate;
    private Action m_OnComplete;
    internal bool m_Removed;

    internal LTDescr(int uniqueId, UnityEngine.Object owner, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time, bool angles)
    {
        this.uniqueId = uniqueId;
        m_Owner = owner;
        m_Get = get;
        m_Set = set;
        m_To = to;
        m_Time = time;
        m_Angles = angles;
        m_StartTime = Time.time;
    }

    // The id that LeanTween.cancel and LeanTween.isTweening take.
    public int uniqueId { get; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        return this;
    }

    public LTDescr setEaseOutCirc()
    {
        return this;
    }

    public LTDescr setEaseOutCubic()
    {
        return this;
    }

    public LTDescr setEaseOutSine()
    {
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_OnUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    // Each loop goes to the end value and back to the start value.
    public LTDescr setLoopPingPong(int loops)
    {
        m_PingPong = true;
        m_Loops = loops;
        return this;
    }

    // One frame's step, on the player loop.
    internal void Update()
    {
        if (!ReferenceEquals(m_Owner, null) && m_Owner == null)
        {
            LeanTween.Remove(this);
            return;
        }
        float run = Time.time - m_StartTime - m_Delay;
        if (run < 0f)
        {
            return;
        }
        if (!m_Started)
        {
            m_Started = true;
            m_From = m_Get();
            if (m_Angles)
            {
                m_From = new Vector3(NearAngle(m_From.x, m_To.x), NearAngle(m_From.y, m_To.y), NearAngle(m_From.z, m_To.z));
            }
        }
        float legs = m_Time > 0f ? run / m_Time : float.PositiveInfinity;
        float ratio;
        bool done;
        if (!m_PingPong)
        {
            done = legs >= 1f;
            ratio = done ? 1f : legs;
        }
        else
        {
            done = m_Loops > 0 && legs >= 2f * m_Loops;
            if (done)
            {
                ratio = 0f;
            }
            else if (m_Time <= 0f)
            {
                ratio = 1f;
            }
            else
            {
                int leg = (int)Math.Floor(legs);
                float part = legs - leg;
                ratio = leg % 2 == 0 ? part : 1f - part;
            }
        }
        Vector3 value = m_From + (m_To - m_From) * ratio;
        m_Set(value);
        m_OnUpdate?.Invoke(value.x);
        if (done)
        {
            LeanTween.Remove(this);
            m_OnComplete?.Invoke();
        }
    }

    // The start angle moved by whole turns to lie within half a turn of the end angle, so a turn
    // takes the short way round.
    private static float NearAngle(float from, float to)
    {
        float d = (from - to) % 360f;
        if (d > 180f)
        {
            d -= 360f;
        }
        else if (d < -180f)
        {
            d += 360f;
        }
        return to + d;
    }
}
