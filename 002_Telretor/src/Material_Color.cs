/*
 * Sets a material's "_BaseColor" property from RGB; the Color overload drops alpha, so alpha 1 is
 * always written.
 */
using UnityEngine;

namespace Telretor
{
	public static class Material_Color
	{
		public static void SetColor(this Material material, double r, double g, double b)
		{
			material.SetColor("_BaseColor", new Color((float)r, (float)g, (float)b));
		}

		public static void SetColor(this Material material, Color color)
		{
			material.SetColor(color.r, color.g, color.b);
		}
	}
}
