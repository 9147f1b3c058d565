/*
 * An empty component with no fields, methods or message handlers.
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
}
