// The example's prefabs (the host's part, not the game's): the forty chefs, the ten scenarios with their
// ingredient prefabs, the exit popup and the consent popup, built under an inactive root so Instantiate gives
// active copies.
// Each holds only the parts the game's scripts read; the art is blank placeholder sprites.
using Belnoren;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
	public static GameObject[] chefs;      // 40: index 4 * restaurant + slot
	public static GameObject[] scenarios;  // 10
	public static GameObject exitPopup;

	const int restaurants = 10, slots = 4;

	public static void Build(Transform inactiveRoot)
	{
		chefs = new GameObject[restaurants * slots];
		for (int r = 0; r < restaurants; r++)
			for (int s = 0; s < slots; s++)
				chefs[slots * r + s] = Chef(inactiveRoot, r, s);

		scenarios = new GameObject[restaurants];
		for (int r = 0; r < restaurants; r++)
			scenarios[r] = Scenario(inactiveRoot, r);

		exitPopup = ExitPopupPrefab(inactiveRoot);
	}

	// An object under parent at a local position.
	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// A child with a SpriteRenderer showing a blank sprite of the same name.
	static SpriteRenderer Rend(string name, Transform parent, float x = 0f, float y = 0f)
	{
		SpriteRenderer r = Make(name, parent, x, y).AddComponent<SpriteRenderer>();
		r.sprite = new Sprite(name);
		return r;
	}

	// A chef: ChefController (face, arms, fire, lock, skin parts) and ClientController (when it comes as a client).
	static GameObject Chef(Transform root, int r, int s)
	{
		GameObject go = Make("chef_" + r + "_" + s, root);
		Transform t = go.transform;
		ChefController c = go.AddComponent<ChefController>();
		c.index = r; // the restaurant: SetLocked and the menu index unlockedRestaurants with it

		c.skinBody = Rend("skinBody", t);
		c.skinBack = Rend("skinBack", t);
		c.skinFront = Rend("skinFront", t);
		c.skinBehindEyes = Rend("skinBehindEyes", t, 0f, 0.5f);

		// Two arms (0 is the mirrored, left one), each a pivot holding its skin sleeve and its hand; the idle and up
		// markers sit beside the right arm in the arms' parent space.
		Transform armsParent = Make("arms", t).transform;
		c.arms = new Transform[2];
		c.armsRend = new SpriteRenderer[2];
		c.skinArms = new SpriteRenderer[2];
		for (int i = 0; i < 2; i++)
		{
			c.arms[i] = Make("arm" + i, armsParent, i == 0 ? -0.5f : 0.5f, -0.2f).transform;
			c.skinArms[i] = Rend("skinArm", c.arms[i]);
			c.armsRend[i] = Rend("hand", c.arms[i], 0f, 0.1f);
		}
		c.armIdlePosition = Make("armIdlePosition", armsParent, 0.5f, -0.2f).transform;
		c.armUpPosition = Make("armUpPosition", armsParent, 0.5f, 0.4f).transform;
		c.armUpPosition.localRotation = Quaternion.Euler(0f, 0f, 40f);

		// Two normal eyes and the mouth; six fire eyes (ClientController switches 0 and 1 and reads 2..5).
		c.normalEyes = new SpriteRenderer[] { Rend("eye0", t, -0.2f, 0.5f), Rend("eye1", t, 0.2f, 0.5f) };
		c.normalMouth = Rend("mouth", t, 0f, 0.3f);
		c.fireEyes = new SpriteRenderer[6];
		for (int i = 0; i < c.fireEyes.Length; i++)
		{
			c.fireEyes[i] = Rend("fireEye" + i, t, i % 2 == 0 ? -0.2f : 0.2f, 0.5f);
			c.fireEyes[i].enabled = false;
		}

		c.fire = new GameObject[2];
		for (int i = 0; i < c.fire.Length; i++)
			c.fire[i] = Rend("fire" + i, t, i == 0 ? -0.3f : 0.3f, 0.9f).gameObject;
		c.fireSpeed = 2f;
		c.fireEndScale = 0.86f;

		c.lockRenderer = Rend("lock", t, 0f, 0.2f);
		c.lockRenderer.enabled = false;
		c.notification = Rend("notification", t, 0.5f, 0.9f);
		c.notification.enabled = false;

		c.lockedRenderers = new SpriteRenderer[] { c.skinBody, c.skinBack, c.skinFront, c.skinBehindEyes, c.skinArms[0], c.skinArms[1], c.armsRend[0], c.armsRend[1] };
		c.kigurumiHide = new SpriteRenderer[] { Rend("kigurumiHide", t, 0f, 0.7f) };
		CharacterPart part = Make("extraPart", t, 0f, 0.8f).AddComponent<CharacterPart>();
		part.rend = part.gameObject.AddComponent<SpriteRenderer>();
		part.rend.sprite = new Sprite("extraPart");
		part.hideInSkins = new int[0];
		c.extraParts = new CharacterPart[] { part };

		string n = "chef_" + r + "_" + s + "_";
		c.normalMouthSprite = new Sprite(n + "normalMouth");
		c.openHappyMouthSprite = new Sprite(n + "openHappyMouth");
		c.openOnFireMouthSprite = new Sprite(n + "openOnFireMouth");
		c.closedAngryMouth = new Sprite(n + "closedAngryMouth");
		c.normalEyesSprite = new Sprite(n + "normalEyes");
		c.closedHappyEyesSprite = new Sprite(n + "closedHappyEyes");
		c.closedArrowEyesSprite = new Sprite(n + "closedArrowEyes");
		c.normalMouth.sprite = c.normalMouthSprite;
		foreach (SpriteRenderer e in c.normalEyes)
			e.sprite = c.normalEyesSprite;

		go.AddComponent<ClientController>().character = c;
		return go;
	}

	static readonly string[] ingredientNames = { "bunBottom", "bunTop", "egg", "cheese", "lettuce", "bacon", "tomato", "meat", "onion" };
	static readonly string[] extraNames = { "nuggets", "iceCream", "muffin" };

	// A scenario: ScenarioContoller with its nine ingredient prefabs (prefabs of their own under the root, as Unity's
	// prefab assets are, so an instantiated scenario keeps pointing at them), three extra sprites, cream and XP icon.
	static GameObject Scenario(Transform root, int r)
	{
		GameObject go = Make("scenario_" + r, root);
		ScenarioContoller sc = go.AddComponent<ScenarioContoller>();
		sc.index = r;
		sc.burguerIngredientPrefabs = new GameObject[ingredientNames.Length];
		for (int i = 0; i < ingredientNames.Length; i++)
		{
			// The sprite's middle is the object; base at its bottom, next pivot at its top, for stacking.
			SpriteRenderer rend = Rend("ingredient_" + r + "_" + ingredientNames[i], root);
			Ingredient ing = rend.gameObject.AddComponent<Ingredient>();
			ing.spriteRenterer = rend;
			ing.baseTransform = Make("base", rend.transform, 0f, -0.1f).transform;
			ing.nextPivot = Make("nextPivot", rend.transform, 0f, 0.1f).transform;
			sc.burguerIngredientPrefabs[i] = rend.gameObject;
		}
		sc.extraSprites = new Sprite[extraNames.Length];
		for (int i = 0; i < extraNames.Length; i++)
			sc.extraSprites[i] = new Sprite("scenario_" + r + "_" + extraNames[i]);
		sc.creamSprite = new Sprite("scenario_" + r + "_cream");
		sc.experienceIcon = new Sprite("scenario_" + r + "_experienceIcon");
		return go;
	}

	// The exit popup GameControl puts into exitPopupContainer on the back key: ExitPopup with a "yes" and a "no" button.
	static GameObject ExitPopupPrefab(Transform root)
	{
		GameObject go = Make("exitPopup", root);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 400f);
		go.AddComponent<Image>();
		go.AddComponent<ExitPopup>();
		MakeButton("yes", go, "Yes", -150f);
		MakeButton("no", go, "No", 150f);
		return go;
	}

	// The consent popup Beacon.ShowConsent shows (init scene): a "yes", a "no" and a "minor" button answering Legal.
	public static GameObject ConsentPopup(Transform root)
	{
		GameObject go = Make("Consent", root);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
		go.AddComponent<Image>();
		go.AddComponent<ConsentPopup>();
		MakeButton("yes", go, "Yes", -250f);
		MakeButton("no", go, "No", 0f);
		MakeButton("minor", go, "Minor", 250f);
		return go;
	}

	static void MakeButton(string name, GameObject popup, string method, float x)
	{
		GameObject b = Make(name, popup.transform, x, -120f);
		b.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 100f);
		b.AddComponent<Image>();
		b.AddComponent<Button>();
		ClickCall call = b.AddComponent<ClickCall>();
		call.target = popup;
		call.method = method;
	}

	// Stands for a button's click listener set in the editor, which Unity keeps in a prefab's copies and the
	// stand-in's Button does not (listeners added from code stay on the original): wires the copy's button to
	// call method on target.
	class ClickCall : MonoBehaviour
	{
		public GameObject target;
		public string method;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() => target.SendMessage(method));
		}
	}
}
