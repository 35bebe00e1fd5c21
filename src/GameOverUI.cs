/*
 * Fills the game-over ticket from the round's orders. It tallies waiting time, happy and unhappy
 * clients, failures and served ingredients, awards up to three stars, updates the GeneralStats
 * records, reports the coin total through GCenter and shows that total as four digit images. A
 * chain of iTween tweens and Invoke calls then slides the ticket through animPositions before
 * enabling the buttons and, on three stars, the perfect seal. A rewarded advert started from
 * MultiplyButton leads to PubliCallback, which adds the soft total again and replays the digits
 * for the doubled value. Invoke and iTween oncomplete find their callbacks by method name, so
 * renaming those methods breaks the chains.
 */
using System;
using System.Collections.Generic;
using static Cooking;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
	public void PreparePanel(List<Order> orders, int prizePool, int prizePoolOnFire, int hardCoinsPrizePool, int unlockedIngredients)
	{
		int waitedSeconds = 0;
		int happyClients = 0;
		int unhappyClients = 0;
		int fails = 0;
		int servedIngredients = 0;
		foreach (Order order in orders)
		{
			// Waiting time actually spent by the client, capped so the patience left below the
			// angry threshold is not counted. It uses the Cooking singleton's threshold, while
			// the unhappy check below uses this class's static ratio.
			waitedSeconds += Mathf.RoundToInt(order.totalClientTime - Mathf.Max(order.leftClientTime, Cooking.instance.angryClientPercent));
			fails += order.fails;
			servedIngredients += order.ingredients;
			// With 5 of 30 seconds of patience left, the ratio is 0.167, below 0.25, so the order
			// is unhappy. With 10 of 30 left, the ratio is 0.333, so it is happy.
			if (order.leftClientTime / order.totalClientTime < GameOverUI.angryClientPercent)
			{
				unhappyClients++;
			}
			else
			{
				happyClients++;
			}
		}
		// One star is given for no unhappy clients, one for no fails and one for any on-fire
		// coins. An empty orders list therefore earns at least two stars.
		this.starsEarned = 0;
		if (happyClients > GeneralStats.happyClientsRecord.content)
		{
			GeneralStats.happyClientsRecord.SetValue(happyClients, false);
		}
		this.starsEarnedZone[0] = false;
		this.starsEarnedZone[1] = false;
		this.starsEarnedZone[2] = false;
		if (unhappyClients <= 0)
		{
			this.starsEarned++;
			this.starsEarnedZone[2] = true;
		}
		if (fails <= 0)
		{
			this.starsEarned++;
			this.starsEarnedZone[1] = true;
		}
		if (prizePoolOnFire > 0)
		{
			this.starsEarned++;
			this.starsEarnedZone[0] = true;
		}
		// The seal stays transparent until AnimPrefect fades it in on a three-star result.
		this.perfectIcon.color = new Color(1f, 1f, 1f, 0f);
		// matchTime shows the happy count and recordTime the unhappy count. The waited seconds
		// only feed gameRecord.
		this.matchTime.text = happyClients + string.Empty;
		if (waitedSeconds > GeneralStats.gameRecord.content)
		{
			GeneralStats.gameRecord.SetValue(waitedSeconds, false);
		}
		this.recordTime.text = unhappyClients + string.Empty;
		// A record marker shows only when this round strictly beats the stored value, so a tie
		// shows nothing.
		bool newCoinsRecord = false;
		if (prizePool > GeneralStats.coinsRecord.content)
		{
			newCoinsRecord = true;
			GeneralStats.coinsRecord.SetValue(prizePool, false);
		}
		this.coinsWonRecord.enabled = newCoinsRecord;
		bool newOnFireRecord = false;
		if (prizePoolOnFire > GeneralStats.onFireRecord.content)
		{
			newOnFireRecord = true;
			GeneralStats.onFireRecord.SetValue(prizePoolOnFire, false);
		}
		this.onFireWonRecord.enabled = newOnFireRecord;
		bool newHardCoinsRecord = false;
		if (hardCoinsPrizePool > GeneralStats.hardCoinsRecord.content)
		{
			newHardCoinsRecord = true;
			GeneralStats.hardCoinsRecord.SetValue(hardCoinsPrizePool, false);
		}
		this.hardCoinsWonRecord.enabled = newHardCoinsRecord;
		// Hard coins are left out of the total. For example, prizePool 80 plus on-fire 25 gives
		// 105.
		int totalCoins = prizePool + prizePoolOnFire;
		this.totalSoft = totalCoins;
		if (totalCoins > GeneralStats.record.content)
		{
			GeneralStats.record.SetValue(totalCoins, false);
		}
		StaticAnalytics.ProwessScore(GameControl.instance.chef.index, unlockedIngredients, this.totalSoft);
		GCenter.ReportScore(totalCoins);
		this.RefreshNumber(totalCoins);
		// The title uses entry 12 for a new best and 11 otherwise. The score then shows the best,
		// updated or not.
		if (totalCoins > GeneralStats.totalRecord.content)
		{
			GeneralStats.totalRecord.SetValue(totalCoins, false);
			this.scoreTitle.text = Localization.GetText("gameover", 12, false);
		}
		else
		{
			this.scoreTitle.text = Localization.GetText("gameover", 11, false);
		}
		this.score.text = GeneralStats.totalRecord.content + string.Empty;
		this.totalText.enabled = true;
		this.totalHard = hardCoinsPrizePool;
		// Both buttons stay hidden until the ticket animation ends in AnimPrefect, which checks
		// advert readiness again.
		this.multiplyButton.SetActive(false);
		this.continueButton.SetActive(false);
		this.total.localPosition = ((!Belnoren.Publi.ready) ? this.totalCenterPosition.localPosition : this.totalUpPosition.localPosition);
		this.x2Icon.enabled = false;
		this.ordersServed.text = servedIngredients + string.Empty;
		this.ordersMissed.text = fails + string.Empty;
		this.coinsWonNormal.text = "+" + prizePool;
		this.coinsWonOnFire.text = "+" + prizePoolOnFire;
		this.hardCoinsWon.text = "+" + hardCoinsPrizePool;
		this.StartTicketAnim();
	}

	/// <summary>
	/// numbers[0] holds the units and numbers[3] the thousands. For 105, the units show 5, the tens
	/// 0 (105/10 = 10.5, truncated to 10, and 10 % 10 = 0), the hundreds 1, and the thousands digit
	/// is hidden. The units digit is always visible. From 10000 up, only the lowest four digits
	/// appear. numberSprites must list the sprites for digits 0 through 9 in order.
	/// </summary>
	private void RefreshNumber(int totalAux)
	{
		this.numbers[3].gameObject.SetActive(totalAux >= 1000);
		this.numbers[2].gameObject.SetActive(totalAux >= 100);
		this.numbers[1].gameObject.SetActive(totalAux >= 10);
		for (int i = 0; i < 4; i++)
		{
			this.numbers[i].color = Color.white;
			this.numbers[i].gameObject.transform.localScale = Vector3.one;
			this.numbers[i].sprite = this.numberSprites[Mathf.RoundToInt((int)(totalAux / Mathf.Pow(10f, i)) % 10)];
		}
	}

	/// <summary>
	/// Does nothing when no advert is ready. The advert's reward calls PubliCallback.
	/// </summary>
	public void MultiplyButton()
	{
		// The button sound plays even when no advert is ready.
		MelvovexAudio.WEvent("button", 0f, 1f, 1f);
		if (Belnoren.Publi.ready)
		{
			Belnoren.Publi.ShowRewardedAd(this.PubliCallback);
		}
	}

	private void PrepareAnimFor(int qty)
	{
		this.actualQty = qty;
		this.startAnimIndex = 0;
		this.x2Icon.enabled = true;
		this.x2Icon.color = new Color(1f, 1f, 1f, 0f);
		this.x2Icon.gameObject.transform.localScale = Vector3.one;
		if (this.actualQty >= 1000)
		{
			this.startAnimIndex = 3;
		}
		else if (this.actualQty >= 100)
		{
			this.startAnimIndex = 2;
		}
		else if (this.actualQty >= 10)
		{
			this.startAnimIndex = 1;
		}
		// A doubled value can need more digits, for example 60 becoming 120. New digits start
		// transparent so the tween-in fades them up.
		if (!this.numbers[1].gameObject.activeSelf && this.actualQty >= 10)
		{
			this.numbers[1].gameObject.SetActive(true);
			this.numbers[1].color = new Color(1f, 1f, 1f, 0f);
		}
		if (!this.numbers[2].gameObject.activeSelf && this.actualQty >= 100)
		{
			this.numbers[2].gameObject.SetActive(true);
			this.numbers[2].color = new Color(1f, 1f, 1f, 0f);
		}
		if (!this.numbers[3].gameObject.activeSelf && this.actualQty >= 1000)
		{
			this.numbers[3].gameObject.SetActive(true);
			this.numbers[3].color = new Color(1f, 1f, 1f, 0f);
		}
		// The x2 icon animates at once, and the digits are scheduled after it.
		this.StartNumbersAnim();
		int delaySteps = 1;
		// Digits are scheduled from the highest index down, counting only active ones. For 120,
		// the hundreds start after one delay, the tens after two and the units after three. Index
		// 3 maps to the First methods and index 0 to the Fourth.
		for (int i = this.numbers.Length - 1; i >= 0; i--)
		{
			if (this.numbers[i].gameObject.activeSelf)
			{
				string methodName = string.Empty;
				switch (i)
				{
				case 0:
					methodName = "FourthNumberStartAnim";
					break;
				case 1:
					methodName = "ThirdNumberStartAnim";
					break;
				case 2:
					methodName = "SecondNumberStartAnim";
					break;
				case 3:
					methodName = "FirstNumberStartAnim";
					break;
				}
				base.Invoke(methodName, this.delayNumberAnimation * delaySteps++);
			}
		}
	}

	private void StartNumbersAnim()
	{
		this.TweenInNumber(this.x2Icon, "EndX2Anim");
	}

	public void EndX2Anim()
	{
		this.TweenOutNumber(this.x2Icon, null);
	}

	public void FirstNumberStartAnim()
	{
		this.TweenInNumber(this.numbers[3], "FirstNumberEndAnim");
	}

	public void FirstNumberEndAnim()
	{
		// The sprite switches at peak scale, between the scale-in and the scale-out.
		this.numbers[3].sprite = this.numberSprites[Mathf.RoundToInt((int)(this.actualQty / Mathf.Pow(10f, 3f)) % 10)];
		this.TweenOutNumber(this.numbers[3], null);
	}

	public void SecondNumberStartAnim()
	{
		this.TweenInNumber(this.numbers[2], "SecondNumberEndAnim");
	}

	public void SecondNumberEndAnim()
	{
		this.numbers[2].sprite = this.numberSprites[Mathf.RoundToInt((int)(this.actualQty / Mathf.Pow(10f, 2f)) % 10)];
		this.TweenOutNumber(this.numbers[2], null);
	}

	public void ThirdNumberStartAnim()
	{
		this.TweenInNumber(this.numbers[1], "ThirdNumberEndAnim");
	}

	public void ThirdNumberEndAnim()
	{
		this.numbers[1].sprite = this.numberSprites[Mathf.RoundToInt((int)(this.actualQty / Mathf.Pow(10f, 1f)) % 10)];
		this.TweenOutNumber(this.numbers[1], null);
	}

	public void FourthNumberStartAnim()
	{
		this.TweenInNumber(this.numbers[0], "FourthNumberEndAnim");
	}

	public void FourthNumberEndAnim()
	{
		this.numbers[0].sprite = this.numberSprites[Mathf.RoundToInt((int)(this.actualQty / Mathf.Pow(10f, 0f)) % 10)];
		this.TweenOutNumber(this.numbers[0], null);
	}

	public void PubliCallback()
	{
		// The soft total is added once more and the doubled value is displayed, for example 105
		// becoming 210. Hard coins are not doubled.
		StaticAnalytics.SeenVideo("doubleScore", this.totalSoft);
		this.multiplyButton.SetActive(false);
		GeneralStats.AddCoins(this.totalSoft);
		GameControl.instance.RefreshCoins();
		this.total.localPosition = this.totalCenterPosition.localPosition;
		this.PrepareAnimFor(this.totalSoft * 2);
		this.totalText.enabled = true;
		this.x2Icon.enabled = true;
	}

	public void Back()
	{
		// An advert request goes to the Android side before leaving. iTween.Stop halts the tweens
		// running on this object.
		Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, string.Empty);
		MelvovexAudio.WEvent("button", 0f, 1f, 1f);
		iTween.Stop(base.gameObject);
		GameControl.instance.ExitGameOver();
	}

	private void SetTicketVerticalPosition(float yPos)
	{
		this.ticket.position = new Vector3(this.ticket.position.x, yPos, this.ticket.position.z);
	}

	/// <summary>
	/// When no callback is given, the no-op Null method is named as the oncomplete target.
	/// </summary>
	private void TweenInNumber(Image image, string onEnd = null)
	{
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0,
			"to",
			1,
			"easeType",
			iTween.EaseType.linear,
			"time",
			this.inAnimationTime,
			"onupdate",
			new Action<float>(delegate(float y)
			{
				this.SetScaleAndAlphaIn(y, image);
			}),
			"oncomplete",
			(onEnd == null) ? "Null" : onEnd
		}));
	}

	public void SetScaleAndAlphaIn(float t, Image image)
	{
		// The scale grows from 1 to 1 plus maxScaleVariation, so with 0.3 it is 1.15 at t = 0.5.
		// Taking the larger alpha keeps visible digits from dimming while transparent ones fade
		// in.
		image.gameObject.transform.localScale = Vector3.one * (1f + Mathf.Lerp(0f, this.maxScaleVariation, t));
		image.color = new Color(1f, 1f, 1f, Mathf.Max(image.color.a, t));
	}

	private void TweenOutNumber(Image image, string onEnd = null)
	{
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0,
			"to",
			1,
			"easeType",
			this.numberEase,
			"time",
			this.outAnimationTime,
			"onupdate",
			new Action<float>(delegate(float y)
			{
				this.SetScaleOut(y, image);
			}),
			"oncomplete",
			(onEnd == null) ? "Null" : onEnd
		}));
	}

	public void SetScaleOut(float t, Image image)
	{
		// The scale returns from the enlarged size to 1 as t goes from 0 to 1.
		image.gameObject.transform.localScale = Vector3.one * (1f + Mathf.Lerp(this.maxScaleVariation, 0f, t));
	}

	private void TweenTicketVerticalPos(float from, float to, string onEnd = null)
	{
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			from,
			"to",
			to,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.6f,
			"onupdate",
			new Action<float>(delegate(float y)
			{
				this.SetTicketVerticalPosition(y);
			}),
			"oncomplete",
			(onEnd == null) ? "Null" : onEnd
		}));
	}

	/// <summary>
	/// The sprite fades in while its scale shrinks from 1.3 times the current scale back to that
	/// scale, both over 0.2 seconds.
	/// </summary>
	private void TweenSpriteRendererOpacity(SpriteRenderer sr)
	{
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.2f,
			"onupdate",
			new Action<float>(delegate(float y)
			{
				sr.color = new Color(1f, 1f, 1f, y);
			})
		}));
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			sr.gameObject.transform.localScale * 1.3f,
			"to",
			sr.gameObject.transform.localScale,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.2f,
			"onupdate",
			new Action<Vector3>(delegate(Vector3 y)
			{
				sr.gameObject.transform.localScale = y;
			})
		}));
	}

	private void TweenStarToPos(GameObject star, Transform pos1, Transform pos2, string onEnd = null)
	{
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			pos1.position,
			"to",
			pos2.position,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.5f,
			"onupdate",
			new Action<Vector3>(delegate(Vector3 y)
			{
				// Writing a Vector2 sets the star's z position to 0.
				star.transform.position = new Vector2(y.x, y.y);
			}),
			"oncomplete",
			(onEnd == null) ? "Null" : onEnd
		}));
		// Only the quaternion's z component is interpolated; the other three are kept from the
		// star's current rotation.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			pos1.rotation.z,
			"to",
			pos2.rotation.z,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.5f,
			"onupdate",
			new Action<float>(delegate(float y)
			{
				star.transform.rotation = new Quaternion(star.transform.rotation.x, star.transform.rotation.y, y, star.transform.rotation.w);
			})
		}));
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			pos1.localScale,
			"to",
			pos2.localScale,
			"easeType",
			iTween.EaseType.easeInOutCubic,
			"time",
			0.5f,
			"onupdate",
			new Action<Vector3>(delegate(Vector3 y)
			{
				star.transform.localScale = y;
			})
		}));
	}

	public void Null()
	{
	}

	/// <summary>
	/// The ticket moves through five positions in four legs of 0.6 seconds each, with 0.2-second
	/// pauses between them. The last leg plays ticket_2. animPositions needs at least five entries.
	/// </summary>
	private void StartTicketAnim()
	{
		MelvovexAudio.WEvent("ticket_1", 0f, 1f, 1f);
		this.SetTicketVerticalPosition(this.animPositions[0].position.y);
		this.TweenTicketVerticalPos(this.animPositions[0].position.y, this.animPositions[1].position.y, "SecondTicketAnim");
	}

	private void SecondTicketAnim()
	{
		base.Invoke("SecondTicketAnimStart", 0.2f);
	}

	private void SecondTicketAnimStart()
	{
		MelvovexAudio.WEvent("ticket_1", 0f, 1f, 1f);
		this.TweenTicketVerticalPos(this.animPositions[1].position.y, this.animPositions[2].position.y, "ThirdTicketAnim");
	}

	private void ThirdTicketAnim()
	{
		base.Invoke("ThirdTicketAnimStart", 0.2f);
	}

	private void ThirdTicketAnimStart()
	{
		MelvovexAudio.WEvent("ticket_1", 0f, 1f, 1f);
		this.TweenTicketVerticalPos(this.animPositions[2].position.y, this.animPositions[3].position.y, "FourthTicketAnim");
	}

	private void FourthTicketAnim()
	{
		base.Invoke("FourthTicketAnimStart", 0.2f);
	}

	private void FourthTicketAnimStart()
	{
		MelvovexAudio.WEvent("ticket_2", 0f, 1f, 1f);
		this.TweenTicketVerticalPos(this.animPositions[3].position.y, this.animPositions[4].position.y, "AnimPrefect");
	}

	/// <summary>
	/// Advert readiness is read again here because it may have changed since PreparePanel.
	/// </summary>
	private void AnimPrefect()
	{
		bool ready = Belnoren.Publi.ready;
		this.multiplyButton.SetActive(ready);
		this.continueButton.SetActive(true);
		this.total.localPosition = ((!ready) ? this.totalCenterPosition.localPosition : this.totalUpPosition.localPosition);
		if (this.starsEarned == 3)
		{
			this.TweenSpriteRendererOpacity(this.perfectIcon);
			MelvovexAudio.WEvent("perfect_seal", 0f, 1f, 1f);
		}
	}

	private void Update()
	{
		// PingPong of time times 2 over the range 0 to 1 completes one cycle per second, scaling
		// between 0.9 and 1.1. The continue button pulses only while the multiply button is
		// hidden.
		this.continueButton.transform.localScale = Vector3.one * ((!this.multiplyButton.activeSelf) ? Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1f)) : 1f);
		this.multiplyButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1f));
	}

	public Text matchTime;

	public Text recordTime;

	public Text ordersServed;

	public Text ordersMissed;

	public Text coinsWonNormal;

	public Text coinsWonOnFire;

	public Text hardCoinsWon;

	public Image coinsWonRecord;

	public Image onFireWonRecord;

	public Image hardCoinsWonRecord;

	public Image x2Icon;

	public SpriteRenderer perfectIcon;

	public Image[] numbers;

	public Sprite[] numberSprites;

	public Sprite starsSpriteComplete;

	public Sprite starsSpriteEmpty;

	public GameObject multiplyButton;

	public GameObject continueButton;

	public GameObject rankingButton;

	public Transform[] animPositions;

	public Transform ticket;

	public Text totalText;

	public RectTransform rectTransform;

	public Text scoreTitle;

	public Text score;

	public RectTransform total;

	public RectTransform totalUpPosition;

	public RectTransform totalCenterPosition;

	/// <summary>
	/// This is the soft-coin total kept for the advert reward.
	/// </summary>
	private int totalSoft;

	private int totalHard;

	private int starsEarned;

	/// <summary>
	/// The digit end callbacks read this value to pick their sprites.
	/// </summary>
	private int actualQty;

	private int startAnimIndex;

	public float inAnimationTime;

	public float maxScaleVariation;

	public float outAnimationTime;

	/// <summary>
	/// Seconds between the starts of successive digit animations.
	/// </summary>
	public float delayNumberAnimation;

	public iTween.EaseType numberEase;

	private bool[] starsEarnedZone = new bool[3];

	/// <summary>
	/// An order whose share of remaining patience falls below this value counts as unhappy.
	/// </summary>
	public static float angryClientPercent = 0.25f;
}
