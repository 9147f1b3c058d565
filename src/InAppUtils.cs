using System;

/// <summary>
/// Maps in-app product names to store product ids and back (set by the data loader).
/// </summary>
public static class InAppUtils
{
	public static Func<string, string> GetProductIdFromName;
	public static Func<string, string> GetProductNameFromId;
}
