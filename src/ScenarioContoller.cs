using UnityEngine;

/// <summary>
/// Sits on each restaurant's scenario prefab: its index in GameControl.scenarios and the art the
/// rounds and popups take from the current restaurant.
/// </summary>
public class ScenarioContoller : MonoBehaviour
{
	public int index;
	/// <summary>
	/// Indexed by ingredient prefab index (2 egg, 3 cheese, 4 lettuce, 5 bacon, 6 tomato, 7 meat,
	/// 8 onion); each has an Ingredient.
	/// </summary>
	public GameObject[] burguerIngredientPrefabs;
	/// <summary>
	/// Indexed by QuestController.Extra (0 nuggets, 1 ice cream, 2 muffin).
	/// </summary>
	public Sprite[] extraSprites;
	public Sprite creamSprite;
	public Sprite experienceIcon;
}
