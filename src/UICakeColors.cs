/*
 * Per-part colour list UICake cycles through per tap, resetting to defaultColorIndex.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(UICakePart))]
[AddComponentMenu("Strawberry/UI/UICakeColors")]
public class UICakeColors : MonoBehaviour
{
	public int defaultColorIndex;
	public Color[] colors;
}// End of UICakeColors.
