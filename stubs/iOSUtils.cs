// Stand-in for the native iOS utility binding (device, not rebuilt): the bundle identifier is a setting the host gives.
public static class iOSUtils
{
	public static string BundleIdentifier = string.Empty;

	public static string GetBundleIdentifier()
	{
		return BundleIdentifier;
	}
}
