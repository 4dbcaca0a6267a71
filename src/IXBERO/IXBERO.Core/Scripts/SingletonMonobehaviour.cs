using UnityEngine;

namespace IXBERO.Core
{
	/// <summary>
	/// A MonoBehaviour of which the scene holds one: it registers itself as the Instance when it wakes up
	/// and clears it again when it is destroyed.
	/// </summary>
	public abstract class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get { return _instance; }
		}

		public static bool IsAvailable
		{
			get { return _instance != null; }
		}

		protected virtual void Awake()
		{
			_instance = (T)(MonoBehaviour)this;
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
