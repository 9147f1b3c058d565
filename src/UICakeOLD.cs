using System;
using UnityEngine;

/// <summary>
/// Colours are driven through two shader colour slots (_Color0, _Color1) rather than separate
/// sprites.
/// </summary>
[AddComponentMenu("Strawberry/UI/UICake OLD")]
public class UICakeOLD : MonoBehaviour
{
	[Serializable()]
	public class CakePart
	{
		public UICakeOLD.CakePartTypes type;
		public Collider2D partCollider;
		public bool colliderHit;
		public Color startPartColor;
	}// End of CakePart.
	
	public enum CakePartTypes
	{
		Frosting,
		Paper,
		Fruit,
		Decoration,
	}// End of CakePartTypes.

	public Color[] frostingColors;						// Colors of the frosting
	public Color[] paperColors;							// Colors of the paper

	protected int frostingColorIndex;						// Current index in the frosting color array
	protected int paperColorIndex;						// Current index color in the paper array
	protected CakePart[] cakeParts = new CakePart[3];	// Cake parts that define the customizable part of the cake
	protected CakePart currentCakePart;					// Current CakePart that is being updated
	protected Collider2D[] colliderBuffer = new Collider2D[6];

	protected Material cakeMaterial;
	protected Vector2 startMousePos;
	protected Camera UICamera;

	//***********************
	//	PUBLIC METHOD
	//***********************
	public void ResetCake()
	{
		cakeMaterial.SetColor("_Color0",frostingColors[0]);
		cakeMaterial.SetColor("_Color1",paperColors[0]);
		frostingColorIndex = 0;
		paperColorIndex = 0;
	}// End of ResetCake

	//************************
	//	PROTECTED METHODS
	//************************
	//--------------
	void InitCakeParts()
	{
		cakeParts[0] = new UICakeOLD.CakePart();
		cakeParts[0].type = UICakeOLD.CakePartTypes.Fruit;
		cakeParts[0].partCollider = transform.FindChild("CupFruit").GetComponent<Collider2D>();
		cakeParts[0].colliderHit = false;
		cakeParts[0].startPartColor = Color.white;

		cakeParts[1] = new UICakeOLD.CakePart();
		cakeParts[1].type = UICakeOLD.CakePartTypes.Frosting;
		cakeParts[1].partCollider = transform.FindChild("CupIcing").GetComponent<Collider2D>();
		cakeParts[1].colliderHit = false;
		cakeParts[1].startPartColor = cakeMaterial.GetColor("_Color0");

		cakeParts[2] = new UICakeOLD.CakePart();
		cakeParts[2].type = UICakeOLD.CakePartTypes.Paper;
		cakeParts[2].partCollider = transform.FindChild("CupPaper").GetComponent<Collider2D>();
		cakeParts[2].colliderHit = false;
		cakeParts[2].startPartColor = cakeMaterial.GetColor("_Color1");
	}// End of InitCakeParts.
	
	//--------------
	void UpdateCake()
	{
		//---------------
		// Record mouse position
		
		Vector2 mousePos = UICamera.ScreenToWorldPoint(Input.mousePosition);
		
		//---------------
		// Start dragging?
		
		if(Input.GetMouseButtonDown(0))
		{
			startMousePos = mousePos;
			currentCakePart = null;

			// Only the first collider found that belongs to a cake part is used; the buffer holds
			// at most 6 hits.
			int numOverlapping = Physics2D.OverlapPointNonAlloc(mousePos, colliderBuffer, UIManager.Instance.uiLayers);
			for(int i = 0; i < numOverlapping; ++i)
			{
				foreach(CakePart part in cakeParts)
				{
					if(part.partCollider == colliderBuffer[i])
					{
						currentCakePart = part;
						break;
					}					
				}// End if
				if(currentCakePart != null)
					break;
			}// End if
		}// End if
		
		//-------------------
		//Stop Dragging
		
		if(Input.GetMouseButtonUp(0))
		{
			//If there has been a significant movement, don't update
			Vector2 dragDelta = mousePos-startMousePos;
			
			// A tap only counts if the pointer moved less than 0.01 world units, as the squared
			// distance is at most 0.0001, so drags do not change colours.
			if(dragDelta.sqrMagnitude <= 0.0001f && currentCakePart != null)
			{
				switch(currentCakePart.type)
				{
				case CakePartTypes.Fruit:
					Debug.Log("CHANGING FRUIT");
					break;
				
				case CakePartTypes.Paper:
					// Tapping paper cycles the paper slot (_Color1), tapping frosting the frosting slot (_Color0).
					cakeMaterial.SetColor("_Color1",
					                      paperColors[++paperColorIndex % paperColors.Length]);
					break;
				
				case CakePartTypes.Frosting:
					cakeMaterial.SetColor("_Color0",
					                      frostingColors[++frostingColorIndex % frostingColors.Length]);
					break;
				default:
					break;
				};
			}// End if
		}// End if
	}// End of UpdateCake.
	
	//************************
	//	BUILT-IN CALLBACKS
	//************************
	void Awake()
	{
		UICamera = UIManager.Instance.UICamera;
		
		// Start colors
		frostingColorIndex = 0;
		paperColorIndex = 0;
		
		cakeMaterial = gameObject.GetComponent<SpriteRenderer>().material;
		
		// Must run after cakeMaterial is set, as it reads the material's starting colours.
		InitCakeParts();
		
		cakeMaterial.SetColor("_Color0",frostingColors[frostingColorIndex]);
		cakeMaterial.SetColor("_Color1",paperColors[paperColorIndex]);

		//----set CakeTut gameobject area destination collider
		UIMovableManager.Instance.SetSpriteDestination(gameObject.GetComponent<PolygonCollider2D>());
	}// End of Awake.
	
	//-------
	void Update()
	{
		// Keypad keys set test colours, or restore the starting colours.
		if(Input.GetKeyDown(KeyCode.Keypad0))
		{
			cakeMaterial.SetColor("_Color0", Color.blue);
			cakeMaterial.SetColor("_Color1", Color.yellow);
		}// End if
		
		if(Input.GetKeyDown(KeyCode.Keypad1))
		{
			cakeMaterial.SetColor("_Color0",cakeParts[1].startPartColor);
			cakeMaterial.SetColor("_Color1",cakeParts[2].startPartColor);
		}// End if
		
		UpdateCake();
	}// End of Update.
}// End of UICakeOLD.
