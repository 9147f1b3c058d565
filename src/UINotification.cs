using UnityEngine;

/// <summary>A UI notification.</summary>
public class UINotification : MonoBehaviour
{
}
