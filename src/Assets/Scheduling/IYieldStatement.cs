/*
 * Supplies objects to yield from Unity coroutines, optionally per MonoBehaviour runner, or from
 * IXBERO ones.
 */
using UnityEngine;

namespace IXBERO.Scheduling
{
    public interface IYieldStatement
    {
        object UnityYieldable();
        object UnityYieldable(MonoBehaviour runner);
        object IXBEROYieldable();
    }
}
