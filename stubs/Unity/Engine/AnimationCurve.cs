// Stand-in for the Unity engine: AnimationCurve (here a curve of two keys with a smooth ease in and out
// between them, as EaseInOut makes) and WrapMode, which says how the curve goes on before and after its keys.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] float m_TimeStart;
        [SerializeField] float m_ValueStart;
        [SerializeField] float m_TimeEnd;
        [SerializeField] float m_ValueEnd;
        [SerializeField] WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostWrapMode = WrapMode.ClampForever;

        AnimationCurve()
        {
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve curve = new AnimationCurve();
            curve.m_TimeStart = timeStart;
            curve.m_ValueStart = valueStart;
            curve.m_TimeEnd = timeEnd;
            curve.m_ValueEnd = valueEnd;
            return curve;
        }

        public WrapMode preWrapMode
        {
            get { return m_PreWrapMode; }
            set { m_PreWrapMode = value; }
        }

        public WrapMode postWrapMode
        {
            get { return m_PostWrapMode; }
            set { m_PostWrapMode = value; }
        }

        public float Evaluate(float time)
        {
            float duration = m_TimeEnd - m_TimeStart;
            if (duration <= 0f)
            {
                return time < m_TimeEnd ? m_ValueStart : m_ValueEnd;
            }
            if (time < m_TimeStart)
            {
                time = Wrap(time, m_PreWrapMode, duration);
            }
            else if (time > m_TimeEnd)
            {
                time = Wrap(time, m_PostWrapMode, duration);
            }
            float s = Mathf.Clamp01((time - m_TimeStart) / duration);
            return m_ValueStart + (m_ValueEnd - m_ValueStart) * (3f * s * s - 2f * s * s * s);
        }

        // Brings a time outside the keys back between them for Loop and PingPong; the other modes
        // are left outside, where Evaluate clamps them to the first or last value.
        float Wrap(float time, WrapMode mode, float duration)
        {
            float passed = time - m_TimeStart;
            if (mode == WrapMode.Loop)
            {
                return m_TimeStart + Repeat(passed, duration);
            }
            if (mode == WrapMode.PingPong)
            {
                float u = Repeat(passed, 2f * duration);
                return m_TimeStart + (u > duration ? 2f * duration - u : u);
            }
            return time;
        }

        static float Repeat(float t, float length)
        {
            return t - (float)Math.Floor(t / length) * length;
        }
    }
}
