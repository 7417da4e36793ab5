// Stand-ins for UnityEngine's Animation, Animator, AnimationCurve and Keyframe. No pose is animated:
// an Animation "plays" a clip for the clip's length of game time (isPlaying is true until then); a
// missing default clip, or a state name that no clip carries, is a blank clip (missing art is a
// blank placeholder); a clip's events call their functions on the object's scripts as their time
// comes. An Animator only records the state last played. AnimationCurve really evaluates:
// cubic Hermite between keys with their tangents, clamped to the first and last key.
using System;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        private static readonly System.Collections.Generic.List<Animation> s_Playing = new System.Collections.Generic.List<Animation>();
        private AnimationClip m_Playing;
        private float m_Start;
        private float m_End;
        private int m_NextEvent;

        // The default clip (copied on Instantiate).
        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return m_Playing != null && Time.time < m_End; }
        }

        // Whether the clip or state of that name is playing.
        public bool IsPlaying(string name)
        {
            return isPlaying && m_Playing.name == name;
        }

        // Without a default clip, a blank one plays.
        public bool Play()
        {
            Begin(clip ?? new AnimationClip());
            return true;
        }

        public bool Play(string animation)
        {
            Begin(clip != null && clip.name == animation ? clip : new AnimationClip { name = animation });
            return true;
        }

        // Nothing is blended: the state plays at once.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            m_Playing = null;
        }

        private void Begin(AnimationClip played)
        {
            m_Playing = played;
            m_Start = Time.time;
            m_End = Time.time + played.length;
            m_NextEvent = 0;
            if (played.events.Length > 0 && !s_Playing.Contains(this))
            {
                if (s_Playing.Count == 0)
                {
                    PlayerLoop.Updated += FireEvents;
                }
                s_Playing.Add(this);
            }
        }

        // Each frame, a playing clip's events whose time has come call their function on the
        // animated object's scripts (SendMessage), in the clip's order.
        private static void FireEvents()
        {
            foreach (var animation in s_Playing.ToArray())
            {
                AnimationClip clip = animation.m_Playing;
                AnimationEvent[] events = clip != null && !animation.m_Destroyed ? clip.events : new AnimationEvent[0];
                while (animation.m_NextEvent < events.Length && Time.time >= animation.m_Start + events[animation.m_NextEvent].time)
                {
                    animation.gameObject.SendMessage(events[animation.m_NextEvent++].functionName, SendMessageOptions.DontRequireReceiver);
                }
                if (animation.m_NextEvent >= events.Length || animation.m_Playing != clip)
                {
                    s_Playing.Remove(animation);
                }
            }
            if (s_Playing.Count == 0)
            {
                PlayerLoop.Updated -= FireEvents;
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        // The host's part: the state that Play asked for last (null before any).
        public string playedState { get; private set; }

        public void Play(string stateName)
        {
            playedState = stateName;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        // Sorted by time (copied on Instantiate).
        private Keyframe[] keyframes;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            keyframes = (Keyframe[])keys.Clone();
            Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keyframes.Length == 0)
            {
                return 0f;
            }
            if (time <= keyframes[0].time)
            {
                return keyframes[0].value;
            }
            int last = keyframes.Length - 1;
            if (time >= keyframes[last].time)
            {
                return keyframes[last].value;
            }
            int i = 0;
            while (time > keyframes[i + 1].time)
            {
                i++;
            }
            Keyframe a = keyframes[i];
            Keyframe b = keyframes[i + 1];
            float dt = b.time - a.time;
            float s = (time - a.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value
                + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value
                + (s3 - s2) * dt * b.inTangent;
        }
    }
}
