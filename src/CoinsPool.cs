/*
 * Keeps one shared, growing pool of Coin sprites for CoinsController. NewCoins reuses inactive
 * coins first, then creates new GameObjects with a SpriteRenderer for the rest and adds them to
 * the pool. DeactivateCoin marks a coin reusable and parks it at (30, 30); the pool never removes
 * coins.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsPool : MonoBehaviour
{
    public float randomOriginRadius;
    public Sprite[] coinTypeSprites;
    public float coinScale;
    public AnimationCurve orthogonalDeviation, speedChange;
    public float speed;

    public static CoinsPool instance;
    List<Coin> pool;

    private void Awake()
    {
        instance = this;
        pool = new List<Coin>();
    }

    public void DeactivateCoin(Coin coin)
    {
        coin.time = 0;
        coin.active = false;
        coin.instance.transform.position = new Vector3(30, 30);
    }

    /// <summary>
    /// launchIndex counts across both loops, so delays stay sequential whether a coin is reused or
    /// new: with 0.01, the coins get 0, 0.01, 0.02 and so on.
    /// </summary>
    public List<Coin> NewCoins(int qty, float value, int type, Vector3 origin, bool forceCenter, float delay, string sortingLayer, int sortingOrder)
    {
        List<Coin> newCoins = new List<Coin>(qty);
        int added = 0;
        int launchIndex = 0;
        for (int i = 0; i < pool.Count && added < qty; i++)
        {
            Coin coin = pool[i];
            if (!coin.active)
            {
                added++;
                newCoins.Add(coin);
                coin.spriteRenderer.sprite = coinTypeSprites[type];
                coin.time = 0;
                coin.active = true;
                // Float overload, giving a value between -1 and 1 that sets the side and strength
                // of the arc.
                coin.randomizer = Random.Range(1f, -1);
                // Unless forceCenter is set, the start point is jittered by up to
                // randomOriginRadius in x and y, and z is offset by 1.
                coin.origin = origin + (forceCenter ? Vector3.zero : new Vector3(Random.Range(-randomOriginRadius, randomOriginRadius), Random.Range(-randomOriginRadius, randomOriginRadius), 1f));
                coin.type = type;
                coin.value = value;
                coin.delay = delay * launchIndex++;
                coin.spriteRenderer.sortingLayerName = sortingLayer;
                coin.spriteRenderer.sortingOrder = sortingOrder;
            }
        }
        // Creates exactly the shortfall the reused coins did not cover.
        for (int i = 0; i < qty - added; i++)
        {
            Coin coin = new Coin();
            coin.instance = new GameObject();
            coin.instance.transform.SetParent(gameObject.transform);
            coin.spriteRenderer = coin.instance.AddComponent<SpriteRenderer>();
            coin.instance.transform.position = new Vector3(30, 30);
            coin.instance.transform.localScale = new Vector3(coinScale * Camera.main.orthographicSize / 5f, coinScale * Camera.main.orthographicSize / 5f, coinScale * Camera.main.orthographicSize / 5f);
            coin.spriteRenderer.sprite = coinTypeSprites[type];
            coin.time = 0;
            coin.active = true;
            coin.randomizer = Random.Range(1f, -1);
            coin.origin = origin + (forceCenter ? Vector3.zero : new Vector3(Random.Range(-randomOriginRadius, randomOriginRadius), Random.Range(-randomOriginRadius, randomOriginRadius), 1f));
            coin.type = type;
            coin.value = value;
            coin.delay = delay * launchIndex++;
            coin.spriteRenderer.sortingLayerName = sortingLayer;
            coin.spriteRenderer.sortingOrder = sortingOrder;
            newCoins.Add(coin);

            pool.Add(coin);
        }

        return newCoins;
    }
}
