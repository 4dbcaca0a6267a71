/*
 * Lets JsonUtility, which only parses objects, read a top-level JSON array by wrapping the array
 * in an object's array field.
 */
using UnityEngine;

namespace IXBERO.Promo
{
	public class JsonHelper
	{
		[System.Serializable]
		private class Wrapper<T>
		{
			public T[] array;
		}
		public static T[] getJsonArray<T>(string json)
		{
			string newJson = "{ \"array\": " + json + "}";
			Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
			return wrapper.array;
		}
	}
}
