using UnityEngine;

/// <summary>
/// A UI text: its text and colour.
/// </summary>
public class UITextField : MonoBehaviour
{
	public string text { get; set; }
	public Color color { get; set; }

	/// <summary>
	/// Where a text renderer would rebuild its mesh from text and colour; nothing is drawn in this
	/// build.
	/// </summary>
	public void ApplyParameters()
	{
	}
}
