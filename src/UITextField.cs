using UnityEngine;

/// <summary>A UI text: its text and colour.</summary>
public class UITextField : MonoBehaviour
{
	public string text { get; set; }
	public Color color { get; set; }

	public void ApplyParameters()
	{
	}
}
