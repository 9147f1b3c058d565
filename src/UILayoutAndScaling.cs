using UnityEngine;

/// <summary>Lays out and scales UI elements for the screen.</summary>
public class UILayoutAndScaling : MonoBehaviour
{
	public enum ScalingType
	{
		AspectRatioScalingLocal,
	}
}
