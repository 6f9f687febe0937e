/*
 * Returns a random element, drawing an index between 0 and the last index.
 */
using UnityEngine;

namespace Telretor
{
	public static class Array_Random
	{
		public static T Random<T>(this T[] array)
		{
			return array[Math.Random(0, array.Length - 1)];
		}
	}
}
