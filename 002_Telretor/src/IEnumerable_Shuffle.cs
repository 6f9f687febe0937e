/*
 * Returns a lazily shuffled sequence by ordering items on random keys from one shared
 * System.Random; every enumeration reshuffles.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Telretor
{
	public static class IEnumerable_Shuffle
	{
		private static readonly System.Random random = new System.Random();

		public static System.Collections.Generic.IEnumerable<T> Shuffle<T>(this System.Collections.Generic.IEnumerable<T> source)
		{
			return source.OrderBy(item => random.Next());
		}
	}
}
