/*
 * An empty component: it declares no fields, methods or message handlers.
 */
using UnityEngine;

public class UINotification : MonoBehaviour
{
}
