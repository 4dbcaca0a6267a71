using System.Collections;
using UnityEngine;

namespace IXBERO.Cloud
{
	/// <summary>
	/// Runs the cloud routines on a hidden MonoBehaviour that lives as long as the application.
	/// </summary>
	public static class CloudRequestRunner
	{
		private class Runner : MonoBehaviour
		{
		}

		private class Running : CustomYieldInstruction
		{
			public bool Done;

			public override bool keepWaiting
			{
				get { return !Done; }
			}
		}

		private static Runner _runner;

		/// <summary>
		/// Starts the routine at once; the instruction returned keeps waiting until the routine ends.
		/// </summary>
		public static CustomYieldInstruction StartCoroutine(IEnumerator routine)
		{
			if (_runner == null)
			{
				GameObject go = new GameObject("CloudRequestRunner");
				Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<Runner>();
			}
			Running running = new Running();
			_runner.StartCoroutine(Track(routine, running));
			return running;
		}

		private static IEnumerator Track(IEnumerator routine, Running running)
		{
			try
			{
				while (routine.MoveNext())
				{
					yield return routine.Current;
				}
			}
			finally
			{
				running.Done = true;
			}
		}
	}
}
