using UnityEngine;

/// <summary>
/// A decoration dragged onto a cake; it lives under the pool it was taken from.
/// </summary>
public class UIDecoration : MonoBehaviour
{
	/// <summary>
	/// The pool it was taken from and goes back to.
	/// </summary>
	public UIDecorationPool Pool { get; internal set; }

	public UIDecorationPool GetDecorationPool()
	{
		return Pool;
	}
}
