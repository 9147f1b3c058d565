/*
 * Declares no members; UIPausePopup's OnShow only receives it as its argument.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour
{
}
