/*
 * Declares two yieldable task contracts that are started on an IScheduler, one reporting only an
 * error and one also a result. Both can be stopped, paused and resumed, and both report running
 * and done state.
 */
using UnityEngine;

namespace IXBERO.Scheduling {
    public interface ICoroutineTask<TError>: IYieldStatement {
        TError Error { get; }

        void Start(IScheduler scheduler);
        void Stop();
        bool Running { get; }
        bool IsDone { get; }

        void Pause();
        void Unpause();


    }

    public interface ICoroutineTask<TResult, TError> : IYieldStatement {
        TResult Result { get; }
        TError Error { get; }

        void Start(IScheduler scheduler);
        void Stop();
        bool Running { get; }
        bool IsDone { get; }

        void Pause();
        void Unpause();
    }
}
