using UnityEngine;

namespace DALTETEC.Math
{
	/// <summary>
	/// Vector, matrix and quaternion helpers that write into a ref result (which may be the
	/// receiver's source).
	/// </summary>
	public static class MathExtensions
	{
		/// <summary>
		/// Writes v normalized (zero stays zero) and returns its magnitude.
		/// </summary>
		public static float NormalizeRetMag(this Vector3 v, ref Vector3 result)
		{
			float mag = Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			result = mag > DALTETECMath.Epsilon ? new Vector3(v.x / mag, v.y / mag, v.z / mag) : Vector3.zero;
			return mag;
		}

		/// <summary>
		/// Inverse of a rotation + translation matrix: the transposed 3x3 and -R^T t.
		/// </summary>
		public static Matrix4x4 GetFastInverse(this Matrix4x4 m)
		{
			Matrix4x4 r = new Matrix4x4();
			r.m00 = m.m00; r.m01 = m.m10; r.m02 = m.m20;
			r.m10 = m.m01; r.m11 = m.m11; r.m12 = m.m21;
			r.m20 = m.m02; r.m21 = m.m12; r.m22 = m.m22;
			r.m03 = -(m.m00 * m.m03 + m.m10 * m.m13 + m.m20 * m.m23);
			r.m13 = -(m.m01 * m.m03 + m.m11 * m.m13 + m.m21 * m.m23);
			r.m23 = -(m.m02 * m.m03 + m.m12 * m.m13 + m.m22 * m.m23);
			r.m33 = 1f;
			return r;
		}

		public static Vector3 GetZAxis(this Matrix4x4 m)
		{
			return new Vector3(m.m02, m.m12, m.m22);
		}

		public static void ScaleBy(this Quaternion q, float s, ref Quaternion result)
		{
			result = new Quaternion(q.x * s, q.y * s, q.z * s, q.w * s);
		}

		public static void Add(this Quaternion q, Quaternion other, ref Quaternion result)
		{
			result = new Quaternion(q.x + other.x, q.y + other.y, q.z + other.z, q.w + other.w);
		}

		/// <summary>
		/// Writes q scaled to unit length; a zero quaternion gives identity.
		/// </summary>
		public static void Normalize(this Quaternion q, ref Quaternion result)
		{
			float mag = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			result = mag > DALTETECMath.Epsilon ? new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag) : Quaternion.identity;
		}
	}
}
