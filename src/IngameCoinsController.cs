/*
 * Animates pooled coin sprites flying from a world position to the soft-coin or hard-coin counter
 * icon, and increases the displayed counters as each coin lands. StartAnim takes coins from
 * CoinsPool and queues them. Update moves each coin along a curved path, credits its value on
 * landing, pulses the icon and returns the coin to the pool. When the last coin lands, or when
 * SoftRefresh or FinishAnimation runs with nothing in flight, the counters snap to the Cooking
 * totals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IngameCoinsController : MonoBehaviour
{
	public Text coinsText;
	public Text hardCoinsText;
	public Transform[] coinsTransform;

	/// <summary>
	/// Created lazily by the first StartAnim call.
	/// </summary>
	private List<Coin> coinsAnim;
    /// <summary>
    /// Landed coins are collected here and removed after the loop, because removing them inside the
    /// indexed loop would skip the coin that follows.
    /// </summary>
    private List<Coin> toDeactivate = new List<Coin>();
	/// <summary>
	/// The counters are floats because each coin can carry a fractional value. The text shows the
	/// rounded total.
	/// </summary>
	private float coinsf;
	private float hardCoinsf;
	private string layer;
	private int order;
	/// <summary>
	/// The layer and order are passed to the pool for every coin spawned later. Both displayed
	/// counters restart at 0.
	/// </summary>
	public void Initialize(string _layer, int _order)
	{
		this.layer = _layer;
		this.order = _order;
		this.coinsf = 0f;
		this.hardCoinsf = 0f;
		this.coinsText.text = Mathf.RoundToInt(this.coinsf) + string.Empty;
		this.hardCoinsText.text = Mathf.RoundToInt(this.hardCoinsf) + string.Empty;
	}

	public void StartAnim(int _coinType, Vector3 _origin, int _qty, bool _forceCenter = false)
	{
		if (this.coinsAnim == null)
		{
			this.coinsAnim = new List<Coin>();
		}
		float coinValue = 1f;
		int coinCount = _qty;
		// No more than 50 coins are spawned, and the total is spread across them. For example, a
		// quantity of 120 gives 50 coins worth 2.4 each, which adds up to 120.
		if (_qty > 50)
		{
			coinValue = _qty / 50f;
			coinCount = 50;
		}
		this.coinsAnim.AddRange(CoinsPool.instance.NewCoins(coinCount, coinValue, _coinType, _origin, _forceCenter, 0.01f, layer, order));
	}
    private void Update()
    {
        if (this.coinsAnim != null && this.coinsAnim.Count > 0)
        {
            for (int i = 0; i < this.coinsAnim.Count; i++)
            {
                Coin coin = this.coinsAnim[i];
                // A coin waits out its delay in place, and its progress time only starts advancing
                // once the delay has run out.
                if (coin.delay > 0)
                {
                    coin.delay -= Time.deltaTime;
                    continue;
                }
                // The target is the icon for the coin's type, shifted by (20, 20) when this object
                // sits above y = 10. Progress along the path comes from the pool's speed curve.
                coin.instance.transform.position = Vector3.Lerp(coin.origin, (this.coinsTransform[coin.type].position - (this.transform.position.y <= 10 ? Vector3.zero : new Vector3(20, 20, 0))), CoinsPool.instance.speedChange.Evaluate(coin.time));
                // The x and y parts form a vector perpendicular to the line between origin and
                // target. The z value of 1 keeps its length above zero when the two points
                // coincide.
                Vector3 sideways = new Vector3(coin.origin.y - (this.coinsTransform[coin.type].position.y - (this.transform.position.y <= 10 ? 0 : 20)), -(coin.origin.x - (this.coinsTransform[coin.type].position.x - (this.transform.position.y <= 10 ? 0 : 20))), 1f);
                coin.instance.transform.position += sideways.normalized * CoinsPool.instance.orthogonalDeviation.Evaluate(CoinsPool.instance.speedChange.Evaluate(coin.time)) * coin.randomizer;
                // Coin size follows the camera zoom, so at an orthographic size of 5 the scale
                // equals the pool's coinScale.
                coin.instance.transform.localScale = CoinsPool.instance.coinScale * Camera.main.orthographicSize / 5f * Vector3.one;
                // The coin has landed: it goes back to the pool, is moved away to (30, 30), its
                // value is credited to the counter for its type, and the icon pops to 1.2 scale.
                if (coin.time > 1f)
                {
                    CoinsPool.instance.DeactivateCoin(coin);
                    coin.instance.transform.position = new Vector3(30, 30, 0);
                    switch (coin.type)
                    {
                        case 0:
                            this.coinsf += coin.value;
                            this.coinsText.text = Mathf.RoundToInt(this.coinsf) + string.Empty;
                            break;
                        case 1:
                            this.hardCoinsf += coin.value;
                            this.hardCoinsText.text = Mathf.RoundToInt(this.hardCoinsf) + string.Empty;
                            break;
                    }
                    toDeactivate.Add(coin);
                    this.coinsTransform[coin.type].localScale = Vector3.one * 1.2f;
                }
                coin.time += Time.deltaTime * CoinsPool.instance.speed;
            }
        }

        if (toDeactivate.Count > 0)
        {
            foreach (Coin coin in toDeactivate)
            {
                coinsAnim.Remove(coin);
            }
            toDeactivate.Clear();

            // Once every coin has landed, the counters are replaced by the authoritative totals,
            // which clears any rounding drift from the fractional coin values.
            if (coinsAnim.Count == 0)
            {
                this.coinsf = Cooking.instance.GetCoinsTotalPool();
                this.hardCoinsf = Cooking.instance.GetHardCoinsTotalPool();
                this.coinsText.text = Mathf.RoundToInt(this.coinsf) + string.Empty;
                this.hardCoinsText.text = Mathf.RoundToInt(this.hardCoinsf) + string.Empty;
            }
        }

        // Each icon eases back toward scale 1 every frame, which shrinks the 1.2 pulse.
        for (int i = 0; i < this.coinsTransform.Length; i++)
        {
            this.coinsTransform[i].localScale = Vector3.Lerp(this.coinsTransform[i].localScale, Vector3.one, Time.deltaTime * 10f);
        }
    }
	public void SoftRefresh()
	{

        // Only syncs when no coins are in flight, so the coins still travelling are not shown
        // twice.
        if (coinsAnim == null || coinsAnim.Count == 0)
        {
            coinsf = Cooking.instance.GetCoinsTotalPool();
            hardCoinsf = Cooking.instance.GetHardCoinsTotalPool();
            coinsText.text = Mathf.RoundToInt(coinsf) + string.Empty;
            hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + string.Empty;
        }
    }
    /// <summary>
    /// Ends all flights at once: every coin goes back to the pool, the counters jump to the totals,
    /// and the icons return to normal size.
    /// </summary>
    public void FinishAnimation()
    {
        for (int i = 0; i < this.coinsAnim.Count; i++)
        {
            Coin coin = this.coinsAnim[i];
            CoinsPool.instance.DeactivateCoin(coin);
            coin.instance.transform.position = new Vector3(30, 30, 0);
        }
        this.coinsAnim.Clear();
        toDeactivate.Clear();

        if (coinsAnim.Count == 0)
        {
            this.coinsf = Cooking.instance.GetCoinsTotalPool();
            this.hardCoinsf = Cooking.instance.GetHardCoinsTotalPool();
            this.coinsText.text = Mathf.RoundToInt(this.coinsf) + string.Empty;
            this.hardCoinsText.text = Mathf.RoundToInt(this.hardCoinsf) + string.Empty;
        }

        for (int i = 0; i < this.coinsTransform.Length; i++)
        {
            this.coinsTransform[i].localScale = Vector3.one;
        }
    }
}
