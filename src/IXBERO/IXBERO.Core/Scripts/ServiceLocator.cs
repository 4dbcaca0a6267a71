using System;
using System.Collections.Generic;

namespace IXBERO.Core
{
	/// <summary>
	/// A registry of service objects, found by the type they were registered under.
	/// </summary>
	public static class ServiceLocator
	{
		private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

		public static T Find<T>() where T : class
		{
			object service;
			return _services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}

		public static bool WasRegistered<T>()
		{
			return _services.ContainsKey(typeof(T));
		}

		public static void RegistorServiceObject<T>(T service)
		{
			_services[typeof(T)] = service;
		}
	}
}
