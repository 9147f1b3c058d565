using UnityEngine;

/// <summary>A UI popup.</summary>
public class UIPopup : MonoBehaviour
{
}
