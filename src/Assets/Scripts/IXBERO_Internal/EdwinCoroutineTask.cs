using System;
using System.Collections;
using UnityEngine;

namespace LanvoRix
{
	[Obsolete]
    /**
	 * Generic wrapper to simply get a T-typed value returned from the coroutine
	 * Example: 
	 *
	 * 		c = new UnityCoroutineTask<int>(myRoutine(), this);
	 * 		yield return c.YieldUntilDone();
	 * 		Debug.Log("RoutineResult: " + c.Value);
	 *
	 * 		IEnumerator myRoutine() {
	 * 			//Like before, you can just yield a value for Unity
	 * 			yield return new WaitForSeconds(0.2)
	 * 	
	 * 			//When you yield a 5 from in the coroutine, the coroutine task will return 5 automatically
	 * 			yield return 5
	 * 		}
	 * 
	 * In the above example return value will be 5
	 */
    public class UnityCoroutineTask<T> : ICoroutineTask<T>
    {
        /// <summary>
        /// Holds default(T) until the wrapped coroutine yields a value of exactly type T.
        /// </summary>
        private T _return;
        private bool _running;
        private Exception _exception;
        private IEnumerator _coroutine;
        private Coroutine _unityCoroutine;
        private bool _isDone;

		/// <summary>
		/// Starts the coroutine and prepares for callbacks
		/// </summary>
		/// <param name="coroutine">Coroutine function to execute</param>
		/// <param name="runner">MonoBehaviour to execute the coroutine</param>
        public UnityCoroutineTask(IEnumerator coroutine, MonoBehaviour runner)
        {
            _coroutine = coroutine;
            _return = default(T);
            _isDone = false;
            _running = true;
            // Unity runs InternalRoutine up to its first yield inside StartCoroutine, so the
            // wrapped coroutine's first step runs before this constructor returns.
            _unityCoroutine = runner.StartCoroutine(InternalRoutine());
        }

		/// <summary>
		/// Normally the return value of the task, however in this case it's not to be used like this due to restriction mentioned above 
		/// </summary>
        public T Value
        {
            get
            {
                // Rethrows a captured exception. Before completion this returns default(T).
                CheckForException();
                return _return;
            }
        }

		/// <summary>
		/// Stops the coroutine. 
		/// </summary>
        public void Stop()
        {
            // Only clears the flag: the wrapped coroutine gets no further MoveNext after its
            // current step, and IsDone stays false.
            _running = false;
        }

		/// <summary>
		/// State of the coroutine (Whether it's running or not). 
		/// </summary>
        public bool Running
        {
            get
            {
                return _running;
            }
        }

		/// <summary>
		/// Whether the coroutine is done or not
		/// </summary>
        public bool IsDone
        {
            get { return _isDone; }
        }

		/// <summary>
		/// Checks for exception from the coroutine
		/// </summary>
        public void CheckForException()
        {
            if (_exception != null)
            {
                throw _exception;
            }
        }

		/// <summary>
		/// Allows the use of unity's yield mechanism
		/// </summary>
		/// <code>
		///  UnityCoroutineTask c = new UnityCoroutineTask( MyCoroutine(), this );
		///  yield return c.YieldUntilDone();
		/// </code>
        public object YieldUntilDone()
        {
            // Yielding the Unity Coroutine waits until InternalRoutine has ended for any reason.
            return _unityCoroutine;
        }

		/// <summary>
		/// Internal routine which handles returning from the coroutine and handling exceptions 
		/// </summary>
        private IEnumerator InternalRoutine()
        {

            while (_running)
            {
                try
                {
                    // Exceptions from the wrapped coroutine are stored rather than passed to
                    // Unity; the task then counts as done.
                    if (!_coroutine.MoveNext())
                    {
                        _running = false;
                        _isDone = true;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _exception = ex;
                    _running = false;
                    _isDone = true;
                    break;
                }

                object yielded = _coroutine.Current;
                // The match is on exact type: a subclass of T, or an int when T is long, is passed
                // to Unity as an ordinary yield.
                if (yielded != null && yielded.GetType() == typeof(T))
                {
                    // The first T value ends the task, and the rest of the wrapped coroutine never
                    // runs.
                    _return = (T)yielded;
                    _running = false;
                    _isDone = true;
                    yield break;
                }
                else
                {
                    yield return _coroutine.Current;
                }
            }
        }
    }

    /**
	 * Wrapper for a coroutine that does not return a value, allows for Stopping and Yielding of coroutines
	 */
	[Obsolete]
    public class UnityCoroutineTask : ICoroutineTask
    {
        /// <summary>
        /// Same stepping as the generic version, without a return value.
        /// </summary>
        private bool _running;
        private bool _isDone;
        private Exception _exception;
        private IEnumerator _coroutine;
        private Coroutine _unityCoroutine;

		/// <summary>
		/// Starts the coroutine and prepares for callbacks
		/// </summary>
		/// <param name="coroutine">Coroutine function to execute</param>
		/// <param name="runner">MonoBehaviour to execute the coroutine</param>
        public UnityCoroutineTask(IEnumerator coroutine, MonoBehaviour runner)
        {
            _coroutine = coroutine;
            _running = true;
            _isDone = false;
            _unityCoroutine = runner.StartCoroutine(InternalRoutine());
        }

		/// <summary>
		/// If an exception occured in the coroutine it's rethrown here 
		/// </summary>
        public void CheckForException()
        {
            if (_exception != null)
            {
                throw _exception;
            }
        }

		/// <summary>
		/// Stops the coroutine. 
		/// </summary>
        public void Stop()
        {
            _running = false;
        }

		/// <summary>
		/// State of the coroutine (Whether it's running or not). 
		/// </summary>
        public bool Running
        {
            get
            {
                return _running;
            }
        }


		/// <summary>
		/// Whether the coroutine is done or not
		/// </summary>
        public bool IsDone
        {
            get { return _isDone; }
        }

		/// <summary>
		/// Allows the use of unity's yield mechanism
		/// </summary>
		/// <code>
		///  UnityCoroutineTask c = new UnityCoroutineTask( MyCoroutine(), this );
		///  yield return c.YieldUntilDone();
		/// </code>
        public object YieldUntilDone()
        {
            return _unityCoroutine;
        }

		/// <summary>
		/// Internal routine which handles returning from the coroutine and handling exceptions 
		/// </summary>
        private IEnumerator InternalRoutine()
        {
            // Stop only takes effect here, between steps, and leaves IsDone false.
            while (_running)
            {
                try
                {
                    if (!_coroutine.MoveNext())
                    {
                        _running = false;
                        _isDone = true;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _exception = ex;
                    _running = false;
                    _isDone = true;
                    break;
                }
                yield return _coroutine.Current;
            }
        }
    }
}
