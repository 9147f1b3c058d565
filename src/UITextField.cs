using UnityEngine;

/// <summary>A UI text; text and color take effect on ApplyParameters.</summary>
public class UITextField : MonoBehaviour
{
	public string text { get; set; }
	public Color color { get; set; }

	public void ApplyParameters()
	{
	}
}
