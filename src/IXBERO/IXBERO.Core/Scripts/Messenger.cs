using System;
using System.Collections.Generic;

namespace IXBERO.Core
{
	/// <summary>
	/// Delivers message objects to the handlers subscribed to their type.
	/// </summary>
	public class Messenger
	{
		private readonly Dictionary<Type, List<Action<object>>> _subscribers = new Dictionary<Type, List<Action<object>>>();

		public void Subscribe<T>(Action<T> handler)
		{
			List<Action<object>> handlers;
			if (!_subscribers.TryGetValue(typeof(T), out handlers))
			{
				_subscribers[typeof(T)] = handlers = new List<Action<object>>();
			}
			handlers.Add(message => handler((T)message));
		}

		public void Invoke(object message)
		{
			foreach (KeyValuePair<Type, List<Action<object>>> pair in new List<KeyValuePair<Type, List<Action<object>>>>(_subscribers))
			{
				if (pair.Key.IsInstanceOfType(message))
				{
					foreach (Action<object> handler in pair.Value.ToArray())
					{
						handler(message);
					}
				}
			}
		}
	}
}
