/*
 * Animates coin and gem sprites flying from a point to their counters and counts them up on
 * arrival. Coin holds the state of one pooled sprite. StartAnim takes coins from CoinsPool, Update
 * moves them along a curved path and credits each one as it lands, and the counters resync with
 * the stored totals once no coins remain. FinishAnimation, also run on disable, returns coins
 * still in flight to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// type indexes both the counter targets and the pool's sprites, time runs from 0 to past 1 along
/// the path, delay is seconds before moving, and value is added to the counter on arrival.
/// </summary>
public class Coin
{
    public int type;
    public SpriteRenderer spriteRenderer;
    public float time;
    public bool active;
    public float randomizer;
    public GameObject instance;
    public Vector3 origin;
    public float delay, value;
}

public class CoinsController : MonoBehaviour
{
    public Text coinsText;
    public Text hardCoinsText;
    public Transform[] coinsTransform;
    private List<Coin> coinsAnim;
    /// <summary>
    /// Displayed totals as floats, so fractional coin values add up before rounding.
    /// </summary>
    float coinsf = 0, hardCoinsf = 0;
    string layer;
    int order;

    /// <summary>
    /// Sets the sorting layer and order for coins from later StartAnim calls, and shows the stored
    /// totals.
    /// </summary>
    public void Initialize(string _layer, int _order)
    {
        layer = _layer;
        order = _order;

        coinsf = GeneralStats.coins.content;
        hardCoinsf = GeneralStats.hardCoins.content;
        coinsText.text = Mathf.RoundToInt(coinsf) + "";
        hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + "";
    }

    /// <summary>
    /// At most 50 sprites are launched, so each one carries qty / 50. For example, 120 becomes 50
    /// coins worth 2.4 each, and launches are staggered by 0.01 seconds per coin.
    /// </summary>
    public void StartAnim(int _coinType, Vector3 _origin, int _qty, bool _forceCenter = false)
    {
        if (coinsAnim == null) coinsAnim = new List<Coin>();

        float valuePerCoin = 1;
        int coinsQty = _qty;
        if (_qty > 50)
        {
            valuePerCoin = _qty / 50f;
            coinsQty = 50;
        }
        coinsAnim.AddRange(CoinsPool.instance.NewCoins(coinsQty, valuePerCoin, _coinType, _origin, _forceCenter, 0.01f, layer, order));
    }

    private void Update()
    {
        if (coinsAnim != null && coinsAnim.Count > 0)
        {
            for (int i = 0; i < coinsAnim.Count; i++)
            {
                Coin coin = coinsAnim[i];
                if (coin.delay > 0)
                {
                    coin.delay -= Time.deltaTime;
                }
                else
                {
                    // The target is the counter for this coin's type, shifted by (-20, -20)
                    // whenever this controller sits above y = 10. Progress is remapped through the
                    // pool's speed curve.
                    coin.instance.transform.position = Vector3.Lerp(coin.origin, coinsTransform[coin.type].position - (transform.position.y <= 10 ? Vector3.zero : new Vector3(20, 20, 0)), CoinsPool.instance.speedChange.Evaluate(coin.time));
                    Vector3 direction = coin.origin - (coinsTransform[coin.type].position - (transform.position.y <= 10 ? Vector3.zero : new Vector3(20, 20, 0)));
                    // Sideways offset perpendicular to the path, scaled by the deviation curve and
                    // by randomizer in [-1, 1], so coins arc to either side.
                    coin.instance.transform.position += new Vector3(direction.y, -direction.x, 1f).normalized * CoinsPool.instance.orthogonalDeviation.Evaluate(CoinsPool.instance.speedChange.Evaluate(coin.time)) * coin.randomizer;
                    // Scale follows the camera's orthographic size and equals coinScale at size 5.
                    coin.instance.transform.localScale = CoinsPool.instance.coinScale * Camera.main.orthographicSize / 5f * Vector3.one;
                    if (coin.time > 1)
                    {
                        CoinsPool.instance.DeactivateCoin(coin);
                        coin.instance.transform.position = new Vector3(30, 30, 0);
                        switch (coin.type)
                        {
                            case 0:
                                coinsf += coin.value;
                                coinsText.text = Mathf.RoundToInt(coinsf) + "";
                                MelvovexAudio.WEvent("collect_material_coins");
                                break;
                            case 1:
                                hardCoinsf += coin.value;
                                hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + "";
                                MelvovexAudio.WEvent("collect_mateial_shells");
                                break;
                        }
                        // Removal is deferred until after the loop so the list is not changed
                        // while it is being indexed.
                        toDeactivate.Add(coin);
                        // Pulses the counter to 1.2 times its size; the lerp below shrinks it
                        // back.
                        coinsTransform[coin.type].parent.localScale = Vector3.one * 1.2f;
                    }
                    coin.time += Time.deltaTime * CoinsPool.instance.speed;
                }
            }
        }
        if (toDeactivate.Count > 0)
        {
            foreach (Coin coin in toDeactivate)
            {
                coinsAnim.Remove(coin);
            }
            toDeactivate.Clear();
            // Once every coin has landed, the counters are reset to the stored totals, dropping
            // any rounding drift.
            if (coinsAnim.Count == 0)
            {
                coinsf = GeneralStats.coins.content;
                hardCoinsf = GeneralStats.hardCoins.content;
                coinsText.text = Mathf.RoundToInt(coinsf) + "";
                hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + "";
            }
        }

        for (int i = 0; i < coinsTransform.Length; i++)
        {
            coinsTransform[i].parent.localScale = Vector3.Lerp(coinsTransform[i].parent.localScale, Vector3.one, Time.deltaTime * 10);
        }
    }

    List<Coin> toDeactivate = new List<Coin>();

    /// <summary>
    /// Updates the counters only when no coins are in flight, so the text does not jump ahead of
    /// the animation.
    /// </summary>
    public void SoftRefresh()
    {
        if (coinsAnim == null || coinsAnim.Count == 0)
        {
            coinsf = GeneralStats.coins.content;
            hardCoinsf = GeneralStats.hardCoins.content;
            coinsText.text = Mathf.RoundToInt(coinsf) + "";
            hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + "";
        }
    }

    /// <summary>
    /// Does nothing if no animation has ever started. Otherwise it parks every coin in flight and
    /// shows the stored totals at once.
    /// </summary>
    public void FinishAnimation()
    {
        if (coinsAnim != null)
        {
            for (int i = 0; i < coinsAnim.Count; i++)
            {
                Coin coin = coinsAnim[i];
                CoinsPool.instance.DeactivateCoin(coin);
                coin.instance.transform.position = new Vector3(30, 30, 0);
            }

            coinsAnim.Clear();
            toDeactivate.Clear();
            if (coinsAnim.Count == 0)
            {
                coinsf = GeneralStats.coins.content;
                hardCoinsf = GeneralStats.hardCoins.content;
                coinsText.text = Mathf.RoundToInt(coinsf) + "";
                hardCoinsText.text = Mathf.RoundToInt(hardCoinsf) + "";
            }
            for (int i = 0; i < coinsTransform.Length; i++)
            {
                coinsTransform[i].parent.localScale = Vector3.one;
            }
        }
    }

    void OnDisable()
    {
        FinishAnimation();
    }
}
