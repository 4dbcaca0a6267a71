// Stand-in for the Unity engine: coroutines and what they may yield (null, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction, another Coroutine, a nested IEnumerator), stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            if (waitingOn is Coroutine)
            {
                return ((Coroutine)waitingOn).done;
            }
            if (waitingOn is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waitingOn).keepWaiting;
            }
            return true;
        }

        /// <summary>Runs the routine up to its next yield that waits, or to its end.</summary>
        internal void Advance()
        {
            frame = Time.frameCount;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator && !(yielded is CustomYieldInstruction))
                {
                    stack.Push((IEnumerator)yielded);
                    continue;
                }
                waitingOn = yielded;
                if (yielded is WaitForSeconds)
                {
                    resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
                }
                return;
            }
        }
    }
}
