/*
 * Shuffles in place from the end down, swapping each slot with an index drawn between 0 and that
 * slot.
 */
using UnityEngine;

namespace Telretor
{
	public static class List_Shuffle
	{
		public static void Shuffle<T>(this System.Collections.Generic.List<T> list)
		{
		    for (int i = list.Count; i > 1;)
		    {
				int next = Math.Random(0, --i);
		        T temp = list[i];
		        list[i] = list[next];
		        list[next] = temp;
			}
		}
	}
}
