using UnityEngine;

/// <summary>A recipe entry of the cookbook UI.</summary>
public class UICookBookRecipe : MonoBehaviour
{
}
