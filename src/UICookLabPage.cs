using UnityEngine;

/// <summary>
/// The cook-lab page: shown, it starts the lab on the chosen recipe's cake and updates it each frame; its buttons
/// undo the last change, confirm the cake and leave the lab for the cookbook's categories.
/// </summary>
public class UICookLabPage : MonoBehaviour
{
	public bool labInputEnabled;

	UICake cake;

	public int DecorationCount { get; private set; }
	public int ColorChangeCount { get; private set; }

	void OnShow(UIPage page)
	{
		cake = StrawberryRecipesManager.Instance.chosenCake;
		DecorationCount = ColorChangeCount = 0;
		cake.Show();
		cake.StartCookLab();
		labInputEnabled = true;
	}

	void Update()
	{
		if (cake != null)
			cake.UpdateLab();
	}

	public void OnDecorationAdded()
	{
		DecorationCount++;
	}

	public void OnDecorationRemoved()
	{
		DecorationCount--;
	}

	public void OnColorChanged()
	{
		ColorChangeCount++;
	}

	void Signal_OnUndoRelease(UIButton button)
	{
		if (labInputEnabled && cake.CanUndoAction())
			cake.UndoAction();
	}

	void Signal_OnConfirmRelease(UIButton button)
	{
		if (!labInputEnabled)
			return;
		labInputEnabled = false;
		cake.ConfirmCookLab();
	}

	void Signal_OnBackRelease(UIButton button)
	{
		if (cake.IsADecorationTaken())
			return;
		labInputEnabled = false;
		cake.EndCookLab();
		cake.Hide();
		cake = null;
		UIManager.Instance.GoToPage("CookCategoriesPage");
	}
}
