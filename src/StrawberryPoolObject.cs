using UnityEngine;

/// <summary>A pooled track object prefab.</summary>
public class StrawberryPoolObject : MonoBehaviour
{
}
