using UnityEngine;

namespace Telretor
{
	public static class Quaternion_Matrix
	{
		public static Matrix4x4 ToMatrix(this Quaternion quaternion)
		{
			float x = quaternion.x;
			float y = quaternion.y;
			float z = quaternion.z;
			float w = quaternion.w;
		
			// Rotation part follows the usual quaternion formula for a unit quaternion; non-unit
			// input also scales. Each of the four arguments becomes a column, and the last row and
			// column are 0, 0, 0, 1.
			return new Matrix4x4(new Vector4(1f - 2f * y * y - 2f * z * z, 2f * x * y + 2f * z * w, 2f * x * z - 2f * y * w, 0f),
		                         new Vector4(2f * x * y - 2f * z * w, 1f - 2f * x * x - 2f * z * z, 2f * y * z + 2f * x * w, 0f),
		                         new Vector4(2f * x * z + 2f * y * w, 2f * y * z - 2f * x * w, 1f - 2f * x * x - 2f * y * y, 0f),
		                         new Vector4(0f,              0f,              0f,              1f));
		}
	}
}
