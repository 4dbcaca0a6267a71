namespace LanvoRix
{
    /// <summary>
    /// Coroutine task that doesn't query a value.
    /// Warning: If you need return values, use <see cref="ICoroutineTask{T}"/>.
    /// </summary>
    /// 
    [System.Obsolete]
    public interface ICoroutineTask
    {
        /// <summary>
        /// Stop the routine.
        /// </summary>
        void Stop();
        /// <summary>
        /// Gets whether or not the routine is currently running.
        /// </summary>
        bool Running { get; }
        /// <summary>
        /// Gets whether or not the routine has completed running.
        /// </summary>
        bool IsDone { get; }
        /// <summary>
        /// Checks whether or not the routine has thrown an exception.
        /// </summary>
        void CheckForException();
        /// <summary>
        /// Waits until the coroutine is finished. Use like:
        /// <code>
        /// protected override System.Collections.IEnumerator HandleRequest()
        /// {
        ///     // some code
        ///     
        ///     var myCoroutineTask = BestRequest.DoBestRequest();
        ///     yield return myCoroutineTask.YieldUntilDone();
        /// 
        ///     // more code
        /// }
        /// </code>
        /// </summary>
        object YieldUntilDone();
    }

    /// <summary>
    /// Represents a running threaded operation.
    /// </summary>
    /// <typeparam name="T">The type the operation will return. </typeparam>
    [System.Obsolete]
    public interface ICoroutineTask<T> : ICoroutineTask
    {
        /// <summary>
        /// Gets the value of the task.
        /// </summary>
        T Value { get; }
    }
}
