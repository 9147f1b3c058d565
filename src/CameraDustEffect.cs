using UnityEngine;

/// <summary>
/// Dust particles in front of the camera: one particle system per environment's dust type.
/// </summary>
public class CameraDustEffect : MonoBehaviour
{
	public enum DustType
	{
		None,
		Grass,
		Snow,
	}

	/// <summary>
	/// Indexed by DustType; None has no system.
	/// </summary>
	public ParticleSystem[] dusts = new ParticleSystem[0];

	public void PlayDust(DustType dustType)
	{
		StopAnyDust();
		ParticleSystem dust = (int)dustType < dusts.Length ? dusts[(int)dustType] : null;
		if (dust != null)
		{
			dust.gameObject.SetActive(true);
			dust.Play();
		}
	}

	public void StopAnyDust()
	{
		foreach (ParticleSystem dust in dusts)
		{
			if (dust != null)
			{
				dust.Stop();
				dust.gameObject.SetActive(false);
			}
		}
	}
}
