using UnityEngine;

/// <summary>A UI page.</summary>
public class UIPage : MonoBehaviour
{
}
