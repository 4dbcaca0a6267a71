/*
 * Runs an enumerator of yield statements as a coroutine and returns its handle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IXBERO.Scheduling
{
    public interface IScheduler
    {
        ICoroutine StartCoroutine(IEnumerator<IYieldStatement> routine);
    }
}
