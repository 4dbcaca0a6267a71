using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IXBERO.Scheduling
{
    /// <summary>
    /// Runs routines once a frame. A routine may yield null (the next frame), a double (the Timing.time to resume at),
    /// a nested IEnumerator, a Func&lt;bool&gt; (until it is true), an IYieldStatement, or a WWW or other
    /// CustomYieldInstruction (until it is done).
    /// </summary>
    public class Scheduler : MonoBehaviour, IScheduler
    {
        private class Routine : CustomYieldInstruction, ICoroutine
        {
            public readonly IEnumerator Root;
            public int Frame;
            private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
            private object _waitingOn;
            private bool _running = true;

            public Routine(IEnumerator root)
            {
                Root = root;
                _stack.Push(root);
            }

            public bool IsRunning
            {
                get { return _running; }
            }

            public override bool keepWaiting
            {
                get { return _running; }
            }

            public void Stop()
            {
                _running = false;
            }

            public object UnityYieldable()
            {
                return this;
            }

            public object UnityYieldable(MonoBehaviour runner)
            {
                return this;
            }

            public object IXBEROYieldable()
            {
                return (Func<bool>)(() => !_running);
            }

            public bool Ready()
            {
                if (_waitingOn is double)
                {
                    return Timing.time >= (double)_waitingOn;
                }
                if (_waitingOn is Func<bool>)
                {
                    return ((Func<bool>)_waitingOn)();
                }
                if (_waitingOn is CustomYieldInstruction)
                {
                    return !((CustomYieldInstruction)_waitingOn).keepWaiting;
                }
                return true;
            }

            public void Step()
            {
                Frame = Time.frameCount;
                while (_running)
                {
                    IEnumerator top = _stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        _running = false;
                        return;
                    }
                    if (!moved)
                    {
                        _stack.Pop();
                        _running = _stack.Count > 0;
                        continue;
                    }
                    object yielded = top.Current;
                    while (yielded is IYieldStatement)
                    {
                        yielded = ((IYieldStatement)yielded).IXBEROYieldable();
                    }
                    if (yielded is IEnumerator && !(yielded is CustomYieldInstruction))
                    {
                        _stack.Push((IEnumerator)yielded);
                        continue;
                    }
                    _waitingOn = yielded;
                    return;
                }
            }
        }

        private readonly List<Routine> _routines = new List<Routine>();

        public void StartRoutine(IEnumerator routine)
        {
            Run(routine);
        }

        public void StopRoutine(IEnumerator routine)
        {
            foreach (Routine running in _routines.FindAll(r => r.Root == routine))
            {
                running.Stop();
            }
        }

        public ICoroutine StartCoroutine(IEnumerator<IYieldStatement> routine)
        {
            return Run(routine);
        }

        private Routine Run(IEnumerator root)
        {
            Routine routine = new Routine(root);
            _routines.Add(routine);
            routine.Step();
            return routine;
        }

        private void Update()
        {
            foreach (Routine routine in _routines.ToArray())
            {
                if (routine.IsRunning && routine.Frame != Time.frameCount && routine.Ready())
                {
                    routine.Step();
                }
            }
            _routines.RemoveAll(r => !r.IsRunning);
        }
    }
}
