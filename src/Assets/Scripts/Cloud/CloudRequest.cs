using System.Collections;
using UnityEngine;

namespace IXBERO.Cloud
{
	/// <summary>
	/// A cloud routine, started at once and yieldable until it ends. It ends at the first YieldError it yields,
	/// which sets Error, or when the routine runs out, which is a success.
	/// </summary>
	public class CloudRequest<E> : CustomYieldInstruction
	{
		private readonly CustomYieldInstruction _running;

		public CloudRequest(IEnumerator routine)
		{
			_running = CloudRequestRunner.StartCoroutine(Run(routine));
		}

		public E Error { get; private set; }

		public override bool keepWaiting
		{
			get { return _running.keepWaiting; }
		}

		private IEnumerator Run(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				object current = routine.Current;
				if (current is YieldError<E>)
				{
					Error = ((YieldError<E>)current).Error;
					yield break;
				}
				if (Ends(current))
				{
					yield break;
				}
				yield return current;
			}
		}

		/// <summary>
		/// Whether the yielded value ends the request.
		/// </summary>
		protected virtual bool Ends(object yielded)
		{
			return false;
		}
	}

	/// <summary>
	/// A cloud routine that can also end with a result: the first YieldResult it yields sets Result.
	/// </summary>
	public class CloudRequest<R, E> : CloudRequest<E>
	{
		public CloudRequest(IEnumerator routine) : base(routine)
		{
		}

		public R Result { get; private set; }

		protected override bool Ends(object yielded)
		{
			if (yielded is YieldResult<R>)
			{
				Result = ((YieldResult<R>)yielded).Result;
				return true;
			}
			return false;
		}
	}
}
