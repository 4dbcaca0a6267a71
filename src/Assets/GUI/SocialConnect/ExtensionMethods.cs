using System;
using System.Collections.Generic; //Needed for IList
using Random = UnityEngine.Random;

public static class ExtensionMethods
{
	//This can be written as an extension method
	//Notice "this" keyword before "IList<T> list"
	//which indicates that the method is extending IList<T>
	public static void Shuffle<T>(this IList<T> list)
	{
		// Lists with zero or one element are left unchanged.
		int n = list.Count;
		while (n > 1)
		{
			n--;
			// The integer Range excludes its maximum, so n + 1 lets k equal n.
			int k = UnityEngine.Random.Range(0, n + 1);
			T temp = list[k];
			list[k] = list[n];
			list[n] = temp;
		}
	}
}
