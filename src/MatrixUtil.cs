/*
 * Extension methods that split a Unity transform matrix into a rotation quaternion, a translation
 * and a per-axis scale.
 */
using UnityEngine;

namespace ObdeNix
{
	public static class MatrixUtil
	{
		public static Quaternion GetRotation(this Matrix4x4 matrix)
		{
			// Near a half turn qw nears 0, so the largest diagonal element leads instead.
			if (matrix.m00 + matrix.m11 + matrix.m22 <= 0)
			{
				// A half turn about x has diagonal (1, -1, -1), so x = 2 * sqrt(4) = 4, the
				// off-diagonal sums are 0, and the result is (1, 0, 0, 0).
				if (matrix.m00 > matrix.m11 && matrix.m00 > matrix.m22)
				{
					float x = 2 * Mathf.Sqrt(1f + matrix.m00 - matrix.m11 - matrix.m22);
					return new Quaternion(x / 4, (matrix.m01 + matrix.m10) / x, (matrix.m02 + matrix.m20) / x, (matrix.m21 - matrix.m12) / x);
				}
				if (matrix.m11 > matrix.m22)
				{
					float y = 2 * Mathf.Sqrt(1f + matrix.m11 - matrix.m00 - matrix.m22);
					return new Quaternion((matrix.m01 + matrix.m10) / y, y / 4, (matrix.m12 + matrix.m21) / y, (matrix.m02 - matrix.m20) / y);
				}
				float z = 2 * Mathf.Sqrt(1f + matrix.m22 - matrix.m00 - matrix.m11);
				return new Quaternion((matrix.m02 + matrix.m20) / z, (matrix.m12 + matrix.m21) / z, z / 4, (matrix.m10 - matrix.m01) / z);
			}

			// For the identity matrix the trace is 3, so qw = sqrt(4) / 2 = 1 and w = 4; every
			// off-diagonal difference is 0, giving (0, 0, 0, 1).
			float qw = Mathf.Sqrt(1f + matrix.m00 + matrix.m11 + matrix.m22) / 2;
			float w = 4 * qw;
			float qx = (matrix.m21 - matrix.m12) / w;
			float qy = (matrix.m02 - matrix.m20) / w;
			float qz = (matrix.m10 - matrix.m01) / w;

			return new Quaternion(qx, qy, qz, qw);
		}

		/// <summary>
		/// Reads the last column, which holds the translation.
		/// </summary>
		public static Vector3 GetPosition(this Matrix4x4 matrix)
		{
			float x = matrix.m03;
			float y = matrix.m13;
			float z = matrix.m23;

			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Each axis is the length of one matrix column, so results are never negative and a
		/// mirrored axis shows up as positive.
		/// </summary>
		public static Vector3 GetScale(this Matrix4x4 m)
		{
			var x = Mathf.Sqrt(m.m00 * m.m00 + m.m10 * m.m10 + m.m20 * m.m20);
			var y = Mathf.Sqrt(m.m01 * m.m01 + m.m11 * m.m11 + m.m21 * m.m21);
			var z = Mathf.Sqrt(m.m02 * m.m02 + m.m12 * m.m12 + m.m22 * m.m22);
			return new Vector3(x, y, z);
		}
	}
}
