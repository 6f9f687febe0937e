/*
 * Shuffles in place from the end down, swapping each slot with an index drawn between 0 and that
 * slot.
 */
using UnityEngine;

namespace Telretor
{
	public static class Array_Shuffle
	{
		public static void Shuffle<T>(this T[] array)
		{
		    for (int i = array.Length; i > 1;)
		    {
				int next = Math.Random(0, --i);
		        T temp = array[i];
		        array[i] = array[next];
		        array[next] = temp;
			}
		}
	}
}
