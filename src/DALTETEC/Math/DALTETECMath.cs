/*
 * Shared tolerances: MathExtensions treats magnitudes at or below Epsilon as zero when
 * normalizing.
 */
namespace DALTETEC.Math
{
	public static class DALTETECMath
	{
		public const float Epsilon = 1e-5f;
		/// <summary>
		/// Equals Epsilon squared (1e-5 × 1e-5).
		/// </summary>
		public const float SqrEpsilon = 1e-10f;
	}
}
