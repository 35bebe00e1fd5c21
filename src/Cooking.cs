using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round of play. One client at a time comes to the counter: one of the restaurant's three
/// chefs that are not the equipped one. Its order is a burger (layers in order), a shake (syrup,
/// colours in order, topping) and an extra; the player taps each part's next step, the three parts
/// in any order. A right tap adds it, a wrong tap counts a fail. The order is served when every step
/// is done. Patience runs down while the client waits; at zero the client leaves and the order
/// fails. Quick serves in a row set the chef on fire. When the round time is out the pools are paid
/// and the receipt, the clients panel and the quests follow.
///
/// The scene gives it: game (the in-game root GameControl shows and hides), pause (the pause
/// overlay, inactive), burgerParent (base of the burger stack), shake (the shake being made),
/// extraRenderer (shows the extra), shakeAddition (the order bubble's shake recipe: 6 slots and
/// check icons, 5 add icons, 4 colour sprites), clientPositions (3 places where the clients stand),
/// patienceBar (an Image filled by the client's patience), ingameCoins (the round's coin counters).
/// From GameControl it uses gameTimeText, timeAddedText, sequenceIndicator (steps still to do),
/// sequenceDone (steps done), chef, characterPrefs (each with a ClientController), gameOverPanel,
/// clienchefsPanel, and the scenario's burguerIngredientPrefabs (bunBottomIndex, bunTopIndex and
/// 2..8 the fillings) and extraSprites. Cooking itself may sit on any active object.
/// </summary>
public class Cooking : MonoBehaviour
{
	public static Cooking instance;

	/// <summary>
	/// One client's order and what came of it, as QuestController and GameOverUI read it.
	/// </summary>
	public class Order
	{
		public List<int> burguerSequence = new List<int>();
		public int color1 = -1, color2 = -1, color3 = -1, color4 = -1;
		public int siropeAdded = -1;
		public int toppingAdded = -1;
		public int extraAdded = -1;
		public bool finished;
		public int fails;
		public int ingredients;
		public bool onFire;
		public bool onFireFinished;
		public float leftClientTime;
		public float totalClientTime;
		public int client;
	}

	/// <summary>
	/// What a level gives: type 0 ingredient (index is the QuestController.Objective), 1 extra
	/// (index 0..2), 2 shake (index into milestonesShake, with sirup or cream), 3 coins or gems.
	/// </summary>
	public class Reward
	{
		public int type;
		public int index;
		public bool sirup;
		public bool cream;
		public int qty;
		public bool gems;
	}

	/// <summary>
	/// The fifteen shakes in QuestController's order (colours 0 red, 1 blue, 2 yellow, 3 milk).
	/// </summary>
	public static List<int>[] milestonesShake = new List<int>[] {
		new List<int> { 0 },			// 0 red
		new List<int> { 2 },			// 1 yellow
		new List<int> { 1 },			// 2 blue
		new List<int> { 0, 2 },			// 3 orange
		new List<int> { 1, 2 },			// 4 green
		new List<int> { 0, 1 },			// 5 purple
		new List<int> { 0, 1, 2 },		// 6 brown
		new List<int> { 0, 3 },			// 7 white red
		new List<int> { 2, 3 },			// 8 white yellow
		new List<int> { 1, 3 },			// 9 white blue
		new List<int> { 0, 2, 3 },		// 10 white orange
		new List<int> { 1, 2, 3 },		// 11 white green
		new List<int> { 0, 1, 3 },		// 12 white purple
		new List<int> { 0, 1, 2, 3 },	// 13 white brown
		new List<int> { 3 }				// 14 white
	};

	// What the levels of a restaurant unlock, in order: {0, n} is unlockedZoneIngredients[restaurant]
	// entry n (0 tomato, 1 lettuce, 2 onion, 3 bacon, 4 egg, 5 nuggets, 6 muffin), {1, n} is
	// unlockedShakeState entry n (0 white, 1..4 orange..brown, 5..11 white mixes, 12 cream, 13 syrup).
	static readonly int[,] unlockOrder = new int[,] {
		{ 0, 0 }, { 0, 1 }, { 1, 1 }, { 1, 2 }, { 1, 3 }, { 1, 4 }, { 0, 2 }, { 1, 13 }, { 0, 5 }, { 0, 3 },
		{ 1, 12 }, { 0, 6 }, { 0, 4 }, { 1, 0 }, { 1, 5 }, { 1, 6 }, { 1, 7 }, { 1, 8 }, { 1, 9 }, { 1, 10 }, { 1, 11 }
	};
	// Burger prefab index of unlockedZoneIngredients entries 0..4.
	static readonly int[] zoneIngredientPrefab = new int[] { 6, 4, 8, 5, 2 };

	public GameObject game;
	public Pause pause;
	public Transform burgerParent;
	public Shake shake;
	public SpriteRenderer extraRenderer;
	public ShakeAdditionController shakeAddition;
	public Transform[] clientPositions;
	public Image patienceBar;
	public IngameCoinsController ingameCoins;

	public float roundTime = 60f;
	public float firstClientDelay = 0.5f;
	public float clientDelay = 1f;
	public float patienceBase = 12f;
	public float patiencePerStep = 3f;
	/// <summary>
	/// Fractions of patience left below which the client turns angry and very angry.
	/// </summary>
	public float angryClientPercent = 0.25f;
	public float veryAngryClientPercent = 0.1f;
	/// <summary>
	/// A serve with at least this fraction of patience left is quick; fireStreak quick serves in a
	/// row set the chef on fire for fireTime seconds.
	/// </summary>
	public float quickServePercent = 0.5f;
	public int fireStreak = 3;
	public float fireTime = 10f;
	public int payPerOrder = 10;
	public int payPerStep = 2;
	public float burgerChance = 0.8f;
	public float shakeChance = 0.5f;
	public float sirupChance = 0.3f;
	public float toppingChance = 0.3f;
	public float extraChance = 0.3f;
	public int maxBurgerLayers = 3;
	public int bunBottomIndex = 0;
	public int bunTopIndex = 1;
	public Vector3 clientEnterOffset = new Vector3(0f, -3f, 0f);

	// A step of the current order: kind 0 burger layer, 1 syrup, 2 colour, 3 topping, 4 extra.
	struct Step
	{
		public int kind;
		public int value;
	}

	List<Order> orders = new List<Order>();
	bool playing;
	int restaurant;
	float timeLeft;
	int shownTime = -1;
	ClientController[] clients = new ClientController[3];
	int[] clientSlot = new int[3];
	int lastClient = -1;
	int[] clientsServed = new int[4];
	Order current;
	List<Step> steps = new List<Step>();
	List<bool> stepDone = new List<bool>();
	float nextClientTimer;
	int prizePool, prizePoolOnFire, hardCoinsPrizePool;
	int streak;
	bool onFire;
	float fireTimer;
	List<GameObject> stack = new List<GameObject>();
	Transform stackTop;
	bool coinsAnimated;

	void Awake()
	{
		instance = this;
	}

	public void StartGame()
	{
		restaurant = GeneralStats.actualScenario.content;
		orders.Clear();
		clientsServed = new int[4];
		prizePool = prizePoolOnFire = hardCoinsPrizePool = 0;
		streak = 0;
		onFire = false;
		current = null;
		lastClient = -1;
		shownTime = -1;
		GameControl.instance.chef.ActivateFire(false);

		int extraTime = GeneralStats.timeUpgrades[Mathf.Min(GeneralStats.timeUpgradeLvl.content, GeneralStats.timeUpgrades.Length - 1)];
		timeLeft = roundTime + extraTime;
		if (extraTime > 0) {
			GameControl.instance.timeAddedText.text = "+" + extraTime;
			GameControl.instance.timeAddedTimer = 2f;
		}

		// The clients are the restaurant's three chefs other than the equipped one.
		DestroyClients();
		int equipped = GeneralStats.chefsEquipped.prefs[restaurant].content;
		int k = 0;
		for (int slot = 0; slot < GeneralStats.chefsPerRestaurant && k < clients.Length; slot++) {
			if (slot == equipped)
				continue;
			GameObject go = Instantiate(GameControl.instance.characterPrefs[GeneralStats.chefsPerRestaurant * restaurant + slot], clientPositions[k]);
			go.transform.localScale = Vector3.one;
			ClientController client = go.GetComponent<ClientController>();
			client.character.ActivateFire(false);
			client.character.SetLocked(false);
			Vector3 end = clientPositions[k].position;
			client.SetEndAndInitial(end + clientEnterOffset, end);
			client.SetPosition(0f);
			clients[k] = client;
			clientSlot[k] = slot;
			k++;
		}

		ingameCoins.Initialize("InGameInterface", 20);
		ClearKitchen();
		nextClientTimer = firstClientDelay;
		playing = true;
		RefreshTime();
		StaticAnalytics.Played("Restaurant", restaurant.ToString());
	}

	void Update()
	{
		if (!playing)
			return;

		float dt = Time.deltaTime;
		timeLeft -= dt;

		if (onFire) {
			fireTimer -= dt;
			if (fireTimer <= 0f)
				SetFire(false);
		}

		if (current != null) {
			current.leftClientTime -= dt;
			if (onFire)
				current.onFire = true;
			float left = Mathf.Max(0f, current.leftClientTime) / current.totalClientTime;
			patienceBar.fillAmount = left;
			ClientController client = clients[current.client];
			if (left < veryAngryClientPercent) {
				if (client.state != ClientController.ClientState.VeryAngry)
					client.StartVeryAngry();
			} else if (left < angryClientPercent) {
				if (client.state == ClientController.ClientState.Normal || client.state == ClientController.ClientState.ToNormal)
					client.StartAngry();
			}
			if (current.leftClientTime <= 0f)
				ClientLost();
		} else if (timeLeft > 0f) {
			nextClientTimer -= dt;
			if (nextClientTimer <= 0f)
				NextClient();
		}

		RefreshTime();
		if (timeLeft <= 0f)
			EndRound();
	}

	void RefreshTime()
	{
		int t = Mathf.CeilToInt(Mathf.Max(0f, timeLeft));
		if (t != shownTime) {
			shownTime = t;
			GameControl.instance.gameTimeText.text = t.ToString();
		}
	}

	#region Buttons
	/// <summary>
	/// Adds a burger layer by its ingredient prefab index (7 meat, 6 tomato, 4 lettuce, 3 cheese,
	/// 2 egg, 5 bacon, 8 onion).
	/// </summary>
	public void AddIngredient(int prefabIndex)
	{
		TapStep(0, prefabIndex);
	}

	/// <summary>
	/// Adds a shake colour: 0 red, 1 blue, 2 yellow, 3 milk.
	/// </summary>
	public void AddColor(int color)
	{
		TapStep(2, color);
	}

	/// <summary>
	/// Adds the shake's syrup (0 chocolate).
	/// </summary>
	public void AddSirup(int sirup)
	{
		TapStep(1, sirup);
	}

	/// <summary>
	/// Adds the shake's topping (0 cream).
	/// </summary>
	public void AddTopping(int topping)
	{
		TapStep(3, topping);
	}

	/// <summary>
	/// Adds the extra: 0 nuggets, 1 ice cream, 2 muffin.
	/// </summary>
	public void AddExtra(int extra)
	{
		TapStep(4, extra);
	}

	public void Pause()
	{
		pause.PauseButton();
	}

	/// <summary>
	/// Ends the round from the pause menu: nothing is paid and the menu comes back.
	/// </summary>
	public void Leave()
	{
		Time.timeScale = 1f;
		StopRound();
		EraseOrders();
		GameControl.instance.HardLeave();
	}
	#endregion

	static int Part(int kind)
	{
		return kind == 0 ? 0 : (kind == 4 ? 2 : 1);
	}

	/// <summary>
	/// A tap is right when it is the next step of its part (burger, shake or extra) of the current
	/// order. Taps with no client at the counter, or while paused, do nothing.
	/// </summary>
	void TapStep(int kind, int value)
	{
		if (!playing || current == null || pause.gameObject.activeSelf)
			return;

		int next = -1;
		for (int i = 0; i < steps.Count && next < 0; i++) {
			if (!stepDone[i] && Part(steps[i].kind) == Part(kind))
				next = i;
		}

		if (next < 0 || steps[next].kind != kind || steps[next].value != value) {
			current.fails++;
			GameControl.instance.chef.SadFace();
			streak = 0;
			SetFire(false);
			MelvovexAudio.WEvent("wrong");
			return;
		}

		stepDone[next] = true;
		current.ingredients++;
		GameControl.instance.chef.Tap();
		MelvovexAudio.WEvent("tick");

		switch (kind) {
			case 0:
				PutOnStack(value);
				if (PartDone(0))
					PutOnStack(bunTopIndex);
				break;
			case 4:
				extraRenderer.sprite = GameControl.instance.actualScenario.extraSprites[value];
				extraRenderer.enabled = true;
				break;
			default:
				shakeAddition.Tapped();
				DrawShake();
				break;
		}

		if (PartDone(0) && PartDone(1) && PartDone(2))
			Serve();
		else
			RefreshSequence();
	}

	bool PartDone(int part)
	{
		for (int i = 0; i < steps.Count; i++) {
			if (!stepDone[i] && Part(steps[i].kind) == part)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Draws the shake with the steps done so far.
	/// </summary>
	void DrawShake()
	{
		int[] c = new int[] { -1, -1, -1, -1 };
		int n = 0;
		bool colour = false;
		for (int i = 0; i < steps.Count; i++) {
			if (!stepDone[i])
				continue;
			switch (steps[i].kind) {
				case 1:
					shake.DoSirup(steps[i].value);
					break;
				case 2:
					c[n++] = steps[i].value;
					colour = true;
					break;
				case 3:
					shake.DoTopping(steps[i].value);
					break;
			}
		}
		if (colour)
			shake.DoColor(c[0], c[1], c[2], c[3]);
	}

	/// <summary>
	/// Stacks an ingredient prefab so its base sits on the previous one's next pivot.
	/// </summary>
	void PutOnStack(int prefabIndex)
	{
		GameObject[] prefabs = GameControl.instance.actualScenario.burguerIngredientPrefabs;
		if (prefabIndex < 0 || prefabIndex >= prefabs.Length || prefabs[prefabIndex] == null)
			return;

		Ingredient ing = Instantiate(prefabs[prefabIndex], burgerParent).GetComponent<Ingredient>();
		Transform pivot = stackTop != null ? stackTop : burgerParent;
		Vector3 offset = ing.baseTransform != null ? ing.transform.position - ing.baseTransform.position : Vector3.zero;
		ing.transform.position = pivot.position + offset;
		if (ing.spriteRenterer != null)
			ing.spriteRenterer.sortingOrder = stack.Count;
		stackTop = ing.nextPivot != null ? ing.nextPivot : ing.transform;
		stack.Add(ing.gameObject);
	}

	void ClearKitchen()
	{
		foreach (GameObject g in stack) {
			if (g != null)
				Destroy(g);
		}
		stack.Clear();
		stackTop = null;
		shake.Reset();
		extraRenderer.sprite = null;
		shakeAddition.ResetPanel();
		patienceBar.fillAmount = 0f;
		GameControl.instance.sequenceIndicator.text = string.Empty;
		GameControl.instance.sequenceDone.text = string.Empty;
	}

	void DestroyClients()
	{
		for (int i = 0; i < clients.Length; i++) {
			if (clients[i] != null)
				Destroy(clients[i].gameObject);
			clients[i] = null;
		}
	}

	/// <summary>
	/// Calls a client to the counter, another than the last one, with a new order.
	/// </summary>
	void NextClient()
	{
		int k = GameControl.GiveMeANumber(0, clients.Length - 1, new HashSet<int> { lastClient });
		lastClient = k;

		current = MakeOrder();
		current.client = k;
		current.onFire = onFire;
		BuildSteps(current);
		current.totalClientTime = patienceBase + patiencePerStep * steps.Count;
		current.leftClientTime = current.totalClientTime;

		ClearKitchen();
		if (current.burguerSequence.Count > 0)
			PutOnStack(bunBottomIndex);
		if (current.color1 >= 0)
			shakeAddition.PrepareFor(new int[] { current.color1, current.color2, current.color3, current.color4 }, current.toppingAdded >= 0, current.siropeAdded >= 0);
		patienceBar.fillAmount = 1f;
		RefreshSequence();

		clients[k].StartNormal();
		clients[k].Show();
	}

	/// <summary>
	/// An order from what the restaurant has unlocked: meat and cheese always, the other layers and
	/// the extras by unlockedZoneIngredients, the shakes by UnlockedShakesIndex.
	/// </summary>
	Order MakeOrder()
	{
		Order order = new Order();
		PrefIntArray unlocked = GeneralStats.unlockedZoneIngredients[restaurant];

		bool burger = Random.Range(0f, 1f) < burgerChance;
		bool shakeWanted = !burger || Random.Range(0f, 1f) < shakeChance;

		if (burger) {
			List<int> fillings = new List<int> { 3 };
			for (int i = 0; i < zoneIngredientPrefab.Length; i++) {
				if (unlocked.prefs[i].content > 0)
					fillings.Add(zoneIngredientPrefab[i]);
			}
			order.burguerSequence.Add(7);
			int more = Random.Range(0, Mathf.Max(1, maxBurgerLayers));
			for (int i = 0; i < more; i++)
				order.burguerSequence.Add(fillings[Random.Range(0, fillings.Count)]);
		}

		if (shakeWanted) {
			List<int> shakes = UnlockedShakesIndex();
			List<int> colors = milestonesShake[shakes[Random.Range(0, shakes.Count)]];
			order.color1 = colors.Count > 0 ? colors[0] : -1;
			order.color2 = colors.Count > 1 ? colors[1] : -1;
			order.color3 = colors.Count > 2 ? colors[2] : -1;
			order.color4 = colors.Count > 3 ? colors[3] : -1;
			if (GeneralStats.unlockedShakeState.prefs[13].content > 0 && Random.Range(0f, 1f) < sirupChance)
				order.siropeAdded = 0;
			if (GeneralStats.unlockedShakeState.prefs[12].content > 0 && Random.Range(0f, 1f) < toppingChance)
				order.toppingAdded = 0;
		}

		List<int> extras = new List<int>();
		if (unlocked.prefs[5].content > 0)
			extras.Add(0);
		if (unlocked.prefs[6].content > 0)
			extras.Add(2);
		if (extras.Count > 0 && Random.Range(0f, 1f) < extraChance)
			order.extraAdded = extras[Random.Range(0, extras.Count)];

		return order;
	}

	void BuildSteps(Order order)
	{
		steps.Clear();
		stepDone.Clear();
		foreach (int layer in order.burguerSequence)
			AddStep(0, layer);
		if (order.siropeAdded >= 0)
			AddStep(1, order.siropeAdded);
		foreach (int c in new int[] { order.color1, order.color2, order.color3, order.color4 }) {
			if (c >= 0)
				AddStep(2, c);
		}
		if (order.toppingAdded >= 0)
			AddStep(3, order.toppingAdded);
		if (order.extraAdded >= 0)
			AddStep(4, order.extraAdded);
	}

	void AddStep(int kind, int value)
	{
		steps.Add(new Step { kind = kind, value = value });
		stepDone.Add(false);
	}

	static string StepName(Step s)
	{
		switch (s.kind) {
			case 0:
				switch (s.value) {
					case 2: return "egg";
					case 3: return "cheese";
					case 4: return "lettuce";
					case 5: return "bacon";
					case 6: return "tomato";
					case 7: return "meat";
					case 8: return "onion";
				}
				break;
			case 1:
				return "syrup";
			case 2:
				switch (s.value) {
					case 0: return "red";
					case 1: return "blue";
					case 2: return "yellow";
					case 3: return "milk";
				}
				break;
			case 3:
				return "cream";
			case 4:
				switch (s.value) {
					case 0: return "nuggets";
					case 1: return "ice cream";
					case 2: return "muffin";
				}
				break;
		}
		return s.value.ToString();
	}

	/// <summary>
	/// Writes the steps still to do and the steps done into GameControl's sequence texts.
	/// </summary>
	void RefreshSequence()
	{
		string todo = string.Empty, done = string.Empty;
		for (int i = 0; i < steps.Count; i++) {
			if (stepDone[i])
				done += (done.Length > 0 ? " " : string.Empty) + StepName(steps[i]);
			else
				todo += (todo.Length > 0 ? " " : string.Empty) + StepName(steps[i]);
		}
		GameControl.instance.sequenceIndicator.text = todo;
		GameControl.instance.sequenceDone.text = done;
	}

	/// <summary>
	/// Every step is done: the order is paid into the normal or the on-fire pool.
	/// </summary>
	void Serve()
	{
		Order order = current;
		current = null;
		order.finished = true;
		order.onFireFinished = onFire;
		orders.Add(order);
		clientsServed[clientSlot[order.client]]++;

		int tips = GeneralStats.tipsUpgrades[Mathf.Min(GeneralStats.tipsUpgradeLvl.content, GeneralStats.tipsUpgrades.Length - 1)];
		int pay = Mathf.RoundToInt((payPerOrder + payPerStep * steps.Count) * (100f + tips) / 100f);
		if (onFire)
			prizePoolOnFire += pay;
		else
			prizePool += pay;
		Vector3 origin = clientPositions[order.client].position;
		ingameCoins.StartAnim(0, origin, pay);
		coinsAnimated = true;

		int gemChance = GeneralStats.gemsUpgrades[Mathf.Min(GeneralStats.gemsUpgradeLvl.content, GeneralStats.gemsUpgrades.Length - 1)];
		if (Random.Range(0, 100) < gemChance) {
			hardCoinsPrizePool++;
			ingameCoins.StartAnim(1, origin, 1);
		}

		if (order.leftClientTime / order.totalClientTime >= quickServePercent)
			streak++;
		else
			streak = 0;
		if (!onFire && streak >= fireStreak) {
			streak = 0;
			SetFire(true);
		}

		GameControl.instance.chef.HappyFace();
		ClientController client = clients[order.client];
		client.character.HappyFace();
		client.ToNormal();
		client.Hide();
		MelvovexAudio.WEvent("collect_material_coins");

		ClearKitchen();
		nextClientTimer = clientDelay;
	}

	/// <summary>
	/// The client's patience ran out: a failed order.
	/// </summary>
	void ClientLost()
	{
		Order order = current;
		current = null;
		order.leftClientTime = 0f;
		order.fails++;
		orders.Add(order);
		streak = 0;
		SetFire(false);

		GameControl.instance.chef.SadFace();
		ClientController client = clients[order.client];
		client.character.SadFace();
		client.Hide();
		MelvovexAudio.WEvent("wrong");

		ClearKitchen();
		nextClientTimer = clientDelay;
	}

	void SetFire(bool active)
	{
		if (onFire == active)
			return;
		onFire = active;
		fireTimer = fireTime;
		if (active && current != null)
			current.onFire = true;
		GameControl.instance.chef.ActivateFire(active);
	}

	/// <summary>
	/// Stops the round's play: the order at the counter, if any, is dropped and not counted.
	/// </summary>
	void StopRound()
	{
		playing = false;
		current = null;
		SetFire(false);
		streak = 0;
		ClearKitchen();
		DestroyClients();
		if (coinsAnimated) {
			coinsAnimated = false;
			ingameCoins.FinishAnimation();
		}
		MelvovexAudio.WEvent("ingame_end");
	}

	/// <summary>
	/// Time is out: pays the pools, shows the receipt, levels the restaurant, prepares the clients
	/// panel and lets the quests count the orders (which erases them).
	/// </summary>
	void EndRound()
	{
		StopRound();
		GameControl.instance.EndGame();

		int coinsWon = prizePool + prizePoolOnFire;
		if (coinsWon > 0)
			GeneralStats.AddCoins(coinsWon);
		if (hardCoinsPrizePool > 0)
			GeneralStats.AddHardCoins(hardCoinsPrizePool);
		GameControl.instance.RefreshCoins();

		int finished = 0;
		foreach (Order o in orders) {
			if (o.finished)
				finished++;
		}
		GeneralStats.ordersCompleted.Add(finished);
		if (finished > GeneralStats.servedClientsRecord.content)
			GeneralStats.servedClientsRecord.SetValue(finished);

		int unlockedIngredients = 0;
		for (int i = 0; i < GeneralStats.unlockedZoneIngredients[restaurant].prefs.Length; i++) {
			if (GeneralStats.unlockedZoneIngredients[restaurant].prefs[i].content > 0)
				unlockedIngredients++;
		}
		StaticAnalytics.ProwessClients(GameControl.instance.chef.index, unlockedIngredients, finished);

		GameControl.instance.status = GameControl.GameStatus.gameOver;
		GameControl.instance.gameOverPanel.transform.localPosition = Vector3.zero;
		GameControl.instance.gameOverPanel.PreparePanel(orders, prizePool, prizePoolOnFire, hardCoinsPrizePool, unlockedIngredients);

		int totalXP = 0;
		foreach (int served in clientsServed)
			totalXP += served;
		int initialXP = GeneralStats.zonesActualXP.prefs[restaurant].content;
		List<Reward> rewards;
		ManageXP(totalXP, out rewards);
		for (int i = 0; i < clientsServed.Length; i++)
			GeneralStats.chefs[GeneralStats.chefsPerRestaurant * restaurant + i].AddProgress(clientsServed[i]);
		ChefsUI.RefreshAll(restaurant);
		GameControl.instance.clienchefsPanel.PrepareFor(initialXP, rewards, clientsServed, totalXP);

		QuestController.instance.EndGame(coinsWon, hardCoinsPrizePool);
	}

	/// <summary>
	/// Adds XP to the current restaurant along GeneralStats.lvlXP. Each level gained unlocks the
	/// restaurant's next locked item, or pays that level's alternate prize when all are unlocked.
	/// </summary>
	public void ManageXP(int totalXP, out List<Reward> rewards)
	{
		rewards = new List<Reward>();
		int zone = GeneralStats.actualScenario.content;
		int level = GeneralStats.zonesLevel.prefs[zone].content;
		int xp = GeneralStats.zonesActualXP.prefs[zone].content + totalXP;

		while (xp >= GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, level)]) {
			xp -= GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, level)];
			rewards.Add(UnlockNext(zone, level));
			level++;
			StaticAnalytics.RestaurantLevel(zone.ToString(), level);
		}

		GeneralStats.zonesLevel.prefs[zone].SetValue(level);
		GeneralStats.zonesActualXP.prefs[zone].SetValue(xp);
	}

	Reward UnlockNext(int zone, int level)
	{
		Reward reward = new Reward();
		for (int i = 0; i < unlockOrder.GetLength(0); i++) {
			int n = unlockOrder[i, 1];
			if (unlockOrder[i, 0] == 0) {
				PrefInt flag = GeneralStats.unlockedZoneIngredients[zone].prefs[n];
				if (flag.content > 0)
					continue;
				flag.SetValue(1);
				switch (n) {
					case 0: reward.index = (int)QuestController.Objective.Tomato; break;
					case 1: reward.index = (int)QuestController.Objective.Letuce; break;
					case 2: reward.index = (int)QuestController.Objective.Onion; break;
					case 3: reward.index = (int)QuestController.Objective.Beacon; break;
					case 4: reward.index = (int)QuestController.Objective.Egg; break;
				}
				if (n >= 5) {
					reward.type = 1;
					reward.index = n == 5 ? (int)QuestController.Extra.Nugget : (int)QuestController.Extra.Muffin;
				}
				return reward;
			} else {
				PrefInt state = GeneralStats.unlockedShakeState.prefs[n];
				if (state.content > 0)
					continue;
				state.SetValue(1);
				reward.type = 2;
				reward.index = n == 0 ? 14 : (n <= 11 ? n + 2 : 0);
				reward.cream = n == 12;
				reward.sirup = n == 13;
				return reward;
			}
		}

		int prize = Mathf.Min(level, GeneralStats.alternatePrizes.Length - 1);
		reward.type = 3;
		reward.qty = GeneralStats.alternatePrizes[prize];
		reward.gems = GeneralStats.gemPrize[prize];
		if (reward.gems)
			GeneralStats.AddHardCoins(reward.qty);
		else
			GeneralStats.AddCoins(reward.qty);
		return reward;
	}

	/// <summary>
	/// The milestonesShake indexes a player can be asked for: 0..2 always, the others by
	/// unlockedShakeState (1..11 give 3..13, 0 gives white, 14).
	/// </summary>
	public List<int> UnlockedShakesIndex()
	{
		List<int> list = new List<int> { 0, 1, 2 };
		for (int state = 1; state <= 11; state++) {
			if (GeneralStats.unlockedShakeState.prefs[state].content > 0)
				list.Add(state + 2);
		}
		if (GeneralStats.unlockedShakeState.prefs[0].content > 0)
			list.Add(14);
		return list;
	}

	public int GetCoinsTotalPool()
	{
		return prizePool + prizePoolOnFire;
	}

	public int GetHardCoinsTotalPool()
	{
		return hardCoinsPrizePool;
	}

	public List<Order> GetLastOrders()
	{
		return orders;
	}

	public void EraseOrders()
	{
		orders.Clear();
	}
}
