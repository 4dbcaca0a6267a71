// Stand-in for NGUI: UITweener, the base of the tweens; it turns time since it was enabled or played (after its
// delay) into a factor from 0 to 1 (from 1 to 0 when played backwards) and hands it to the subclass's OnUpdate,
// disabling itself when a Once tween is done.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;

    float startTime;
    bool forward = true;

    protected virtual void OnEnable()
    {
        startTime = Time.time + delay;
    }

    /// <summary>Enables the tween and restarts its clock (after the delay): forwards from 0 to 1, or backwards from 1 to 0.</summary>
    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
        startTime = Time.time + delay;
    }

    protected virtual void Update()
    {
        if (Time.time < startTime)
        {
            return;
        }
        float passed = duration > 0f ? (Time.time - startTime) / duration : 1f;
        bool finished = style == Style.Once && passed >= 1f;
        float factor = style == Style.Once ? Mathf.Clamp01(passed)
            : style == Style.Loop ? passed - Mathf.Floor(passed)
            : 1f - Mathf.Abs(passed % 2f - 1f);
        OnUpdate(forward ? factor : 1f - factor, finished);
        if (finished)
        {
            enabled = false;
        }
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
