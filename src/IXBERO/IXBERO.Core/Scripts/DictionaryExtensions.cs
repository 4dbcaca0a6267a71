using System;
using System.Collections.Generic;

namespace IXBERO.Core
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// The value under the key as an int, or the default value when it is missing or no number.
		/// </summary>
		public static int GetInt(this Dictionary<string, object> dictionary, string key, int defaultValue)
		{
			object value;
			if (dictionary.TryGetValue(key, out value) && value is IConvertible && !(value is string))
			{
				return Convert.ToInt32(value);
			}
			return defaultValue;
		}
	}
}
