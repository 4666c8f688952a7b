/*
 * In-place Fisher–Yates shuffle for any IList.
 */
using System;
using System.Collections.Generic;

public static class ListExtention
{
	public static void Shuffle<T> (this IList<T> list, int? seed = null)
	{
		Random random = (seed != null) ? new Random (seed.Value) : new Random ();
		int count = list.Count;
		while (count > 1) {
			count--;
			// The bound is exclusive, so num falls in 0..count and an element may stay where it
			// is. Passing the same seed reproduces the same order.
			int num = random.Next (count + 1);
			T value = list [num];
			list [num] = list [count];
			list [count] = value;
		}
	}
}
