/*
 * Extension methods that shuffle a list or an array in place with Fisher–Yates swaps, sharing one
 * static Random.
 */
using System;
using System.Collections.Generic;

public static class BaseShuffle
{
	static Random m_random = new System.Random();
	
	public static void ShuffleList<T>(this List<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// Next's upper bound is exclusive, so n falls in [i, Count); n can equal i, which
			// leaves an element where it is.
			int n = m_random.Next(i, list.Count);
			var temp = list[n];
			list[n] = list[i];
			list[i] = temp;
		}
	}
	
	public static void ShuffleArray<T>(this T[] list)
	{
		for (int i = 0; i < list.Length; i++)
		{
			int n = m_random.Next(i, list.Length);
			var temp = list[n];
			list[n] = list[i];
			list[i] = temp;
		}
	}
}
