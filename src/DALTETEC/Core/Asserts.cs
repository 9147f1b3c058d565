using System;

namespace DALTETEC.Core
{
	/// <summary>
	/// Checks the rules the code relies on; a broken rule throws.
	/// </summary>
	public static class Asserts
	{
		public static void Assert(bool condition)
		{
			if (!condition)
				throw new InvalidOperationException("Assertion failed");
		}
	}
}
