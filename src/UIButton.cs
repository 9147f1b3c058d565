using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// A UI button; on release it sends its targets the message given at AddTarget, with itself.
/// </summary>
public class UIButton : MonoBehaviour
{
	public enum StateType
	{
		Normal,
		Active,
		Desactive,
		Ghost,
	}

	public MessageSignal onReleaseEvent = new MessageSignal();

	public StateType State { get; set; }

	/// <summary>
	/// Only a Normal or Active button answers the pointer.
	/// </summary>
	public bool Pressable
	{
		get { return State == StateType.Normal || State == StateType.Active; }
	}

	/// <summary>
	/// The pointer is released over the button.
	/// </summary>
	public void Release()
	{
		if (Pressable)
			onReleaseEvent.Send(this);
	}
}
