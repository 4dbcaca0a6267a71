/*
 * A yieldable coroutine handle that reports whether it runs and can stop.
 */
using UnityEngine;

namespace IXBERO.Scheduling
{
    public interface ICoroutine : IYieldStatement
    {
        void Stop();
        bool IsRunning { get; }
    }
}
