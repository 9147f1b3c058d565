using System;
using System.Collections.Generic;
using UnityEngine;
using DALTETECApp;
using DALTETEC.Core;

/// <summary>
/// Drawable cake that can be customized in the cook-lab.
/// Supports holding references to stuff that is in a cake, such as it's colours and prize.
/// </summary>
[AddComponentMenu("Strawberry/UI/UICake")]
public class UICake : MonoBehaviour, IComparable<UICake>, IComparable
{
	// Configurable
	public UIDecorationPool[] decorations;			// Decoration prefabs available for the cake class
	public Transform[] decorationsPlaceholder;		// Placeholder to spawn the decorations
	public Color[] decorationsColor;				// Decorations colors
	public AudioClip sndChangeColor;				// Sound of color change
	public AudioClip sndTakeDecoration;				// Sound of taking the decoration
	public AudioClip sndReleaseDecorationIn;		// Sound of releasing a decoration inside the cake
	public AudioClip sndReleaseDecorationOut;		// Sound of releasing a decoration outside the cake
	
	// Read-only data
	[NonSerialized] public int sortingOrderCounter;	// Used while decorating, to ensure decoration are drawn in the right order
	[NonSerialized] public UICookBookRecipe button;	// Associated button in UICookBook
	
	//**************
	protected int recipeIndex = -1;
	protected StrawberryDataLoader.Recipe recipe;	// Recipe data
	protected UICakePart[] parts = new UICakePart[(int)UICakePart.Type.Count];
	protected UICakeColors[] partColors = new UICakeColors[(int)UICakePart.Type.Count];
	protected int[] colorIndices = new int[(int)UICakePart.Type.Count];
	protected UICakeTextures[] partTexs = new UICakeTextures[(int)UICakePart.Type.Count];
	protected int[] texIndices = new int[(int)UICakePart.Type.Count];
	
	protected bool inLab;							// Is the cake drawable?
	protected bool confirmed;						// Is the customization locked?
	
	// State data
	protected UIDecorationPool[] decInstances;					// Decorations for the current cake
	protected Stack<UIDecoration> undoDecorations = new Stack<UIDecoration>();	// Undo decoration stack for cake
	protected Stack<UICakePart.Type> undoAction = new Stack<UICakePart.Type>();	// Undo action stack for cake
	protected bool decorationTaken;					// Is a decoration taken from the cake?
	
	// Rendering
	protected Renderer[] renderers;					// Renderers to turn on and off
	protected bool startCalled;
	protected bool showCalledBeforeStart;
	
	// Sound
	protected AudioSource audioSource;
	
	// Shown the first time?
	protected bool alreadyShown;

	//**************
	void Awake ()
	{
		// Each decoration prefab spawns at the placeholder with the same index, so both arrays
		// must have equal length.
		Asserts.Assert(decorations.Length == decorationsPlaceholder.Length);

		StrawberryDataLoader dataLoader = StrawberryDataLoader.Instance;
		// Looks up the recipe by this GameObject's name; the index found becomes the sort key used
		// by CompareTo.
		dataLoader.GetRecipe(name, ref recipe, ref recipeIndex);
		
		//-------------
		// Shown before?
		alreadyShown = EncryptedPlayerPrefs.GetBool(name + "_shown", false);
		
		//-------------
		// Cake parts and colors
		UICakePart[] cakeParts = gameObject.GetComponentsInChildren<UICakePart>();
		foreach (UICakePart currentPart in cakeParts)
		{
			// The part type is used as the array slot, so two children with the same type leave
			// only the last one stored.
			int index = (int) currentPart.type;
			
			parts[index]      = currentPart;
			// Every part must carry a UICakeColors, since its default index is read at once; a
			// missing one fails here.
			partColors[index] = currentPart.gameObject.GetComponent<UICakeColors>();
			colorIndices[index] = partColors[index].defaultColorIndex;
			// Textures are optional and may be null; later code checks before cycling them.
			partTexs[index]    = currentPart.gameObject.GetComponent<UICakeTextures>();
			texIndices[index] = 0;
		}// End if
		
		// Decoration instances
		decInstances = new UIDecorationPool[decorations.Length];
		
		// Renderers
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		
		// Sound
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.volume = 1.0f;
		audioSource.loop = false;
		audioSource.playOnAwake = false;
	}// End of Awake.
	
	//**************
	void Start ()
	{
		// Set the colors
		for(int i = 0; i < parts.Length; ++ i)
		{
			if(parts[i] != null)
			{
				// Default colours are set again here because Awake ran before every child part
				// finished its own Awake.
				colorIndices[i] = partColors[i].defaultColorIndex;
				parts[i].spriteRenderer.color = partColors[i].colors[colorIndices[i]];
			}// End if
		}// End for
		
		// Reset comes before Hide so the cake is in its default look whether it starts shown or
		// hidden.
		Reset ();
		// If Show ran before Start, the cake stays visible instead of being hidden by default.
		if (!showCalledBeforeStart)
			Hide();
		startCalled = true;
	}// End of Start.
	
	//**************
	void OnDecorationTaken ()
	{
		// Only one decoration can be held at a time; each take must be matched by one release
		// inside or outside.
		Asserts.Assert(!decorationTaken);
		decorationTaken = true;
		
		// Play the sound
		audioSource.clip = sndTakeDecoration;
		SoundsManager.Instance.PlaySource(audioSource);
	}// End if
	
	//**************
	void OnDecorationReleasedInside (UIDecoration decoration)
	{
		Asserts.Assert(decorationTaken);
		decorationTaken = false;
		
		// Play the sound
		audioSource.clip = sndReleaseDecorationIn;
		SoundsManager.Instance.PlaySource(audioSource);
		
		// Pushing to both stacks keeps them matched: each Decoration entry in undoAction has one
		// entry in undoDecorations.
		Manager<StrawberryTutorialManager>.Get().CakePartChanged(UICakePart.Type.Decoration);
		
		// We can undo this action
		undoAction.Push(UICakePart.Type.Decoration);
		undoDecorations.Push(decoration);
		
		// increment the number of decorations in the cook-lab page
		Transform t = Manager<UIManager>.Get().ActivePage;
		// Assumes the active page is the cook-lab page; any other page has no UICookLabPage and
		// this call fails.
		t.GetComponent<UICookLabPage>().OnDecorationAdded();
		
	}// End of OnDecorationReleasedInside.
	
	//**************
	void OnDecorationReleasedOutside (UIDecoration decoration)
	{
		Asserts.Assert(decorationTaken);
		decorationTaken = false;
		
		// Play the sound
		audioSource.clip = sndReleaseDecorationOut;
		SoundsManager.Instance.PlaySource(audioSource);
	}// End of OnDecorationReleasedOutside.

	//**************
	/// <summary>
	/// Returns true if this cake has been already shown to the player.
	/// </summary>
	public bool IsAlreadyShown ()
	{
		return alreadyShown;
	}// End of IsAlreadyShown.

	//**************
	/// <summary>
	/// Called when the cake has been shown the first time.
	/// </summary>
	public void OnShownFirstTime ()
	{
		alreadyShown = true;
		EncryptedPlayerPrefs.SetBool(name + "_shown", true);
	}// End of OnShownFirstTime.
	
	//**************
	/// <summary>
	/// Gets the part of a cake with a particular type.
	/// </summary>
	public UICakePart GetCakePartOfType (UICakePart.Type t)
	{
		// Searches the children again rather than the cached parts array, so it also finds parts
		// added after Awake.
		UICakePart[] parts = gameObject.GetComponentsInChildren<UICakePart>();
		foreach (UICakePart currentPart in parts)
		{
			if(currentPart.type == t)
				return currentPart;
		}// End if
		return null;
	}// End of GetCakePartOfType.

	//**************
	/// <summary>
	/// Returns list of ingredients required to make this cake
	/// </summary>
	public StrawberryDataLoader.RecipeIngredient[] GetIngredients ()
	{
		return recipe.ingredients;
	}// End of GetIngredients.
	
	//**************
	/// <summary>
	/// Returns the prize for completing this cake in the cook-lab.
	/// </summary>
	public int GetPrize ()
	{
		return recipe.prize;
	}// End of GetPrize.
	
	//**************
	/// <summary>
	/// Returns the category type of the cake.
	/// <seealso cref="StrawberryRecipesManager"/>
	/// </summary>
	public StrawberryRecipesManager.CookbookTypes GetRecipeType ()
	{
		return recipe.type;
	}// End of GetRecipeType.

	//**************
	/// <summary>
	/// Returns the center position (first part position). Used to place things on the cake.
	/// </summary>
	public Vector3 GetCenterPosition ()
	{
		for(int i = 0; i < parts.Length; ++ i)
		{
			if(parts[i] != null)
			{
				return parts[i].transform.position;
			}// End if
		}// End for
		// With no parts present, falls back to the origin.
		return Vector2.zero;
	}// End of GetCenterPosition.
	
	//**************
	/// <summary>
	/// Returns if a decoration is up. Avoids to switch pages or window back while decorating.
	/// </summary>
	public bool IsADecorationTaken ()
	{
		return decorationTaken;
	}// End of IsADecorationTaken.

	//**************
	/// <summary>
	/// Shows the cake and it's sub parts.
	/// </summary>
	public void Show ( int sortingOrderDelta )
	{
		// Activate all renderers
		foreach(Renderer r in renderers)
		{
			r.enabled = true;
			// The sorting offset is added here and must be taken away by a Hide with the same
			// delta, or layers drift.
			r.sortingOrder += sortingOrderDelta;
		}// End if
		if (!startCalled)
			showCalledBeforeStart = true;
	}// End of Show.
	public void Show() { Show(0); }
	
	//**************
	/// <summary>
	/// Hides the cake and it's sub parts.
	/// </summary>
	public void Hide ( int sortingOrderDelta  )
	{
		// Cancel Undo stack
		undoAction.Clear();
		
		// Deactivate all renderers
		foreach(Renderer r in renderers)
		{
			r.sortingOrder -= sortingOrderDelta;
			r.enabled = false;
		}// End if
	}// End of Hide.
	public void Hide() { Hide(0); }
	
	//**************
	public void Reset ()
	{
		// If inLab - Is inLab state that is affected.
		if(inLab)
		{
			confirmed = false;
			
			// Clean undo stack
			undoAction.Clear();
			undoDecorations.Clear();
		
			// Runs only in the lab, because decInstances holds live pools only between
			// StartCookLab and EndCookLab.
			foreach(UIDecorationPool decoration in decInstances)
			{
				decoration.Reset ();
			}// End foreach
		}// End if
		
		//-------------
		// Set the colors
		for(int i = 0, e = (int)UICakePart.Type.Count; i < e; ++ i)
		{
			// Slots with no part are set to zero so stale indices never stay in the arrays.
			colorIndices[i] = 0;
			texIndices[i] = 0;
			
			if(null == parts[i])
			{
				continue;
			}// End if
			
			// Reset to default color
			colorIndices[i] = partColors[i].defaultColorIndex;
			parts[i].spriteRenderer.color = partColors[i].colors[colorIndices[i]];
			
			if(partTexs[i] != null)
			{
				// Reset to first texture
				parts[i].spriteRenderer.material.SetTexture("_Tex", partTexs[i].textures[0]);
			}// End if
		}// End for
		
		sortingOrderCounter = 0;
	}// End of Reset.
	
	//**************
	/// <summary>
	/// Starts the cook lab. Cake become interactable.
	/// </summary>
	public void StartCookLab ()
	{
		Asserts.Assert(!inLab);
		inLab = true;
		confirmed = false;
		sortingOrderCounter = 0;
		UIDecorationsManager.Instance.SetCurrentCake( this );
		
		// Put the decoration prefab inside the placeholders
		int i = 0;
		foreach(UIDecorationPool decorationPrefab in decorations)
		{
			decInstances[i] = (UIDecorationPool)UnityEngine.Object.Instantiate(decorationPrefab,
			                           decorationsPlaceholder[i].position,
			                           decorationsPlaceholder[i].rotation);
			
			decInstances[i].transform.parent = transform;
			decInstances[i].color = decorationsColor[i];
			decInstances[i].SetCake(this);
			
			++ i;
		}// End foreach
		
		if(Manager<StrawberryTutorialManager>.Get().cooklabTutorialActive)
		{
			foreach(UIDecorationPool current in decInstances)
			{
				// During the tutorial, decorations start ghosted until EnableDecorationsButtons
				// turns them on.
				current.gameObject.GetComponent<UIButton>().State = UIButton.StateType.Ghost;
			}// End foreach
		}// End if
	}// End of StartCookLab.
	
	//**************
	/// <summary>
	/// Makes buttons for dragging decorations enabled; used to enable buttons when they are "ghosted" so tutorial can be checked
	/// </summary>
	public void EnableDecorationsButtons()
	{
		if(Manager<StrawberryTutorialManager>.Get().cooklabTutorialActive)
		{
			foreach(UIDecorationPool current in decInstances)
			{
				current.gameObject.GetComponent<UIButton>().State = UIButton.StateType.Normal;
			}// End foreach
		}
	}// End of EnableDecorationsButtons
	
	//**************
	/// <summary>
	/// Will tell life if there is an action to undo into the cake
	/// </summary>
	public bool CanUndoAction ()
	{
		return (undoAction.Count > 0);
	}// End of CanUndoAction.
	
	//**************
	/// <summary>
	/// Last action that happened with the cake will be undone
	/// </summary>
	public void UndoAction ()
	{
		Asserts.Assert(CanUndoAction());
		
		// A Decoration entry is undone through the decoration stack; any other type steps its
		// colour and texture back by one.
		UICakePart.Type t = undoAction.Pop();
		switch(t)
		{
			case UICakePart.Type.Decoration:
				UndoDecoration ();
			break;
			default:
			{
				UICakePart part = GetCakePartOfType(t);
				int index = Array.IndexOf(parts, part);
				if(index >= 0)
				{
					if(partColors[index] != null)
					{
						// Adding the length before the modulo keeps the index from going negative;
						// with 4 colours, index 0 goes back to 3.
						int i = ((colorIndices[index] - 1) + partColors[index].colors.Length) %
							partColors[index].colors.Length;
						parts[index].spriteRenderer.color = partColors[index].colors[i];
						colorIndices[index] = i;
					}// End if
					if(partTexs[index] != null)
					{
						int i = ((texIndices[index] - 1) + partTexs[index].textures.Length) %
							partTexs[index].textures.Length;
						parts[index].spriteRenderer.material.SetTexture("_Tex", partTexs[index].textures[i]);
						texIndices[index] = i;
					}// End if
				}// End if
			}// End of default
			break;
		}// End switch
	}// End of UndoAction.
	
	//**************
	/// <summary>
	/// Will tell if there is a decoration to undo into the cake
	/// </summary>
	public bool CanUndoDecoration ()
	{
		return (undoDecorations.Count > 0);
	}// End of CanUndoDecoration.
	
	//**************
	/// <summary>
	/// Last decoration that happened with the cake will be undone
	/// </summary>
	public void UndoDecoration ()
	{
		Asserts.Assert(CanUndoDecoration());
		
		UIDecoration decoration = undoDecorations.Pop();
		// The decoration is returned to its pool before the pool is told about the undo.
		decoration.Pool.Free(decoration);
		
		decoration.GetDecorationPool().OnDecorationUndo();
		
		// decrement the number of decorations in the cook-lab page
		Transform t = Manager<UIManager>.Get().ActivePage;
		t.GetComponent<UICookLabPage>().OnDecorationRemoved();
	}// End of UndoDecoration.

	//**************
	/// <summary>
	/// Confirms the cook-lab. Color updates are disallowed until Reset is called.
	/// </summary>
	public void ConfirmCookLab ()
	{		
		Asserts.Assert(inLab && !confirmed);
		confirmed = true;
		
		// Each pool passes the confirm on, for example so candles light up.
		for(int i = 0, c = decInstances.Length; i < c; ++ i)
		{
			decInstances[i].OnConfirmCookLab();
		}// End if
	}// End of ConfirmCookLab.

	//**************
	/// <summary>
	/// Ends the cook-lab and destroys the decoration instances.
	/// </summary>
	public void EndCookLab ()
	{
		Asserts.Assert(inLab);
		inLab = false;
		
		UIDecorationsManager.Instance.SetCurrentCake(null);

		undoAction.Clear();
		undoDecorations.Clear();
		
		for(int i = 0, c = decInstances.Length; i < c; ++ i)
		{
			// DestroyImmediate with allowDestroyingAssets set to true removes the instances at
			// once, before the array slots are cleared.
			UnityEngine.Object.DestroyImmediate(decInstances[i].gameObject, true);
			decInstances[i] = null;
		}// End if
	}// End of EndCookLab.
	
	//**************
	/// <summary>
	/// Returns true if a particular position (with a decoration object) is inside a certain cake part.
	/// </summary>
	public bool IsInValidArea ( Vector3 decorationPosition )
	{
		Asserts.Assert(inLab);

		foreach(UICakePart currentPart in parts)
		{
			if(null == currentPart)
				continue;
			// Plate, Cup and Decoration parts never count as a drop area for decorations.
			switch(currentPart.type)
			{
				case UICakePart.Type.Cake:
				case UICakePart.Type.Frosting:
				case UICakePart.Type.Ball1:
				case UICakePart.Type.Ball2:
				case UICakePart.Type.Paper:
					if(currentPart.area.OverlapPoint(decorationPosition))
					{
						return true;
					}// End if
				break;
				default:
				break;
			}// End switch
		}// End foreach
		
		return false;
	}// End of IsInValidArea.
	
	//**************
	public void UpdateLab ()
	{
		// No update is allowed.
		if(confirmed)
		{
			return;
		}// End if
		
		UICookLabPage page = Manager<UIManager>.Get().ActivePage.GetComponent<UICookLabPage>();
		// Outside the lab the input check is skipped, but the page is still fetched above and must
		// exist.
		if(inLab && !page.labInputEnabled)
		{
			return;
		}// End if
		
		bool mouseClicked = false;
		Vector2 mousePos = Vector2.zero;
		
		// Check if mouse button is pressed
		mouseClicked = Input.GetMouseButtonDown(0);
		mousePos = Input.mousePosition;
		if(mouseClicked)
		{
			Vector3 pos = UIManager.Instance.UICamera.ScreenToWorldPoint(mousePos);
			
			// Find among parts if a collider was clicked
			int currentPartIdx = -1;
			int index = 0;
			foreach(UICakePart currentPart in parts)
			{
				if(null == currentPart)
				{
					++ index;
					continue;
					
				}// End if
				if(currentPart.area.OverlapPoint(pos))
				{
					// When parts overlap, the one with the highest sortingOrder wins, which is the
					// one drawn on top; on a tie, the first found is kept.
					if(currentPartIdx < 0 ||
						(currentPart.spriteRenderer.sortingOrder >
						 parts[currentPartIdx].spriteRenderer.sortingOrder))
					{
						currentPartIdx = index;
					}// End if
				}// End if					
				
				++ index;
			}// End foreach
			
			// Change colors
			if(currentPartIdx >= 0)
			{
				// Change color
				if(partColors[currentPartIdx] != null)
				{
					// Colour and texture move forward one step together and wrap around; with 3
					// colours, index 2 goes to 0. UndoAction reverses this exact step.
					int offset = (colorIndices[currentPartIdx] + 1) % partColors[currentPartIdx].colors.Length;
					parts[currentPartIdx].spriteRenderer.color = partColors[currentPartIdx].colors[offset];
					colorIndices[currentPartIdx] = offset;
				}// End if
				
				// Change texture
				if(partTexs[currentPartIdx] != null)
				{
					int offset = (texIndices[currentPartIdx] + 1) % partTexs[currentPartIdx].textures.Length;
					parts[currentPartIdx].spriteRenderer.material.SetTexture("_Tex", partTexs[currentPartIdx].textures[offset]);
					texIndices[currentPartIdx] = offset;
				}// End if
				
				// We can undo this action
				undoAction.Push(parts[currentPartIdx].type);
				Manager<StrawberryTutorialManager>.Get().CakePartChanged(parts[currentPartIdx].type);
				
				// Play the sound
				audioSource.clip = sndChangeColor;
				SoundsManager.Instance.PlaySource(audioSource);
				
				page.OnColorChanged();
			}// End if
		}// End if
	}// End of UpdateLab.
	
	#region IComparable<UICake> Members
	
	public int CompareTo(UICake other)
	{
		// Cakes sort by their recipe index; a cake whose recipe was not found keeps -1 and sorts
		// first.
		return recipeIndex.CompareTo(other.recipeIndex);
	}// End of CompareTo.

	#endregion
	#region IComparable Members
	
	public int CompareTo(object obj)
	{
		// Throws if obj is not a UICake.
		return recipeIndex.CompareTo(((UICake)obj).recipeIndex);
	}// End of CompareTo.

	#endregion
}// End of UICake.
