/*
 * Declares an empty class whose constructor does nothing.
 */
using UnityEngine;

namespace Telretor.Platform
{
	public class Internal
	{
		public Internal ()
		{
		}
	}
}
