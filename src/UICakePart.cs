using System;
using DALTETECApp;
using DALTETEC.Core;
using UnityEngine;
using UniRx;

/// <summary>
/// Generic component that holds reference to information about a cake part type and location.
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[AddComponentMenu("Strawberry/UI/UICakePart")]
public class UICakePart : MonoBehaviour
{
	public Type type;
	[NonSerialized] public PolygonCollider2D area;		// Valid area into which a decoration may be dragged to.
	[NonSerialized] public SpriteRenderer spriteRenderer;// Sprite renderer
	
	//***************
	void Awake ()
	{
		area = gameObject.GetComponent<PolygonCollider2D>();
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}// End of Awake.

	//***************
	public enum Type
	{
		Cake		= 0,
		Frosting	= 1,
		Ball1		= 2,
		Ball2		= 3,
		Paper		= 4,
		Plate		= 5,
		Cup			= 6,
		/// <summary>
		/// Decoration and Count mark the end of the enum; cake arrays are sized by Count and undo
		/// uses Decoration for dragged decorations.
		/// </summary>
		Decoration	= 7,			// Covered by UIDecoration classes! Don't add entries between this and Count!
		Count		= 8
	}// End of Type.
}// End of UICakePart.
