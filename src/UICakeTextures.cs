/*
 * Texture list UICake cycles through per tap, resetting to the first.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(UICakePart))]
[AddComponentMenu("Strawberry/UI/UICakeTextures")]
public class UICakeTextures : MonoBehaviour
{
	public Texture[] textures;
}// End of UICakeTextures.
