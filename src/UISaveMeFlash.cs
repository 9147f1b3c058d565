/// <summary>
/// The flash shown while the save-me offer is up.
/// </summary>
public class UISaveMeFlash : Manager<UISaveMeFlash>
{
}
