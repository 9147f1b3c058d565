using UnityEngine;

/// <summary>The rainbow bridge the player runs on; positions along it by distance ("space").</summary>
public class StrawberryRainbowBridge : MonoBehaviour
{
	public void Spawn(Vector3 position, Quaternion rotation, float playTime, float arg)
	{
	}

	public Vector3 GetPositionAtSpace(float space)
	{
		return Vector3.zero;
	}

	public Vector3 GetTangentAtSpace(float space)
	{
		return Vector3.zero;
	}

	public float GetLength()
	{
		return 0f;
	}
}
