using UnityEngine;

/// <summary>
/// A dress model worn by the player.
/// </summary>
public class StrawberryDress : MonoBehaviour
{
	/// <summary>
	/// Puts the dress under the player, at its origin.
	/// </summary>
	public void AttachToPlayer()
	{
		transform.SetParent(FindObjectOfType<StrawberryPlayer>().transform, false);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
