/*
 * Returns a random element, drawing an index between 0 and the last index.
 */
using UnityEngine;

namespace Telretor
{
	public static class List_Random
	{
		public static T Random<T>(this System.Collections.Generic.List<T> list)
		{
			return list[Math.Random(0, list.Count - 1)];
		}
	}
}
