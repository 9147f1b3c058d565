/*
 * Declares ScalingType for UIManager.GetScaling; AspectRatioScalingLocal is its only value.
 */
using UnityEngine;

public class UILayoutAndScaling : MonoBehaviour
{
	public enum ScalingType
	{
		AspectRatioScalingLocal,
	}
}
