using UnityEngine;

/// <summary>Dust particles in front of the camera: one particle system per environment's dust type.</summary>
public class CameraDustEffect : MonoBehaviour
{
	public enum DustType
	{
		None,
		Grass,
		Snow,
	}

	/// <summary>Indexed by DustType; None has no system.</summary>
	public ParticleSystem[] dusts = new ParticleSystem[0];

	public void PlayDust(DustType dustType)
	{
		StopAnyDust();
		if ((int)dustType < dusts.Length && dusts[(int)dustType] != null)
		{
			dusts[(int)dustType].gameObject.SetActive(true);
			dusts[(int)dustType].Play();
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
