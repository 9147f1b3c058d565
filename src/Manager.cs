using UnityEngine;

/// <summary>
/// Base of the scene's single T (use as class X : Manager&lt;X&gt;). Instance/Get find it even while
/// its object is inactive; they return null when the scene has none.
/// </summary>
public class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get { return Get(); }
	}

	public static T Get()
	{
		if (instance == null)
			instance = FindObjectOfType<T>(true);
		return instance;
	}

	protected void Awake()
	{
		instance = this as T;
	}

	protected void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
