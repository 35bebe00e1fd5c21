/*
 * Sets up object pooling: PoolItem pairs an instance with a flag marking it handed out, MegaPool
 * holds a list of Pool objects sized by Initialize, PoolObject gives overridable hooks, and GPool
 * serves copies of one prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	class PoolItem <T>
	{
		public bool poolActive;
		public T instance;

		public PoolItem (T _instance, bool _active = true)
		{
			this.instance = _instance;
			this.poolActive = _active;
		}
	}

	public static class MegaPool
	{
		static List<Pool> pools;

		public static void Initialize (int _pools = 25)
		{
			pools = new List<Pool> (_pools);
		}

		public static void NewGameObjectPool (GameObject go)
		{
		}

		public static void NewPool (GameObject go)
		{
		}

		public static void NewPool (PoolObject go)
		{
		}
	}

	public class PoolObject
	{
		public virtual void OnCreate ()
		{
		}

		public virtual void OnGet ()
		{
		}

		public virtual void OnReturn ()
		{
		}
	}

	public class Pool
	{
	}

	public class GPool : Pool
	{
		GameObject mPrefab;

		List<PoolItem<GameObject>> pool;

		public GPool (GameObject _prefab, int _expected = 32)
		{
			mPrefab = _prefab;
			pool = new List<PoolItem<GameObject>> (_expected);
		}

		/// <summary>
		/// Returns the first item not yet handed out and marks it taken; if none is free, it
		/// returns a new copy of the prefab.
		/// </summary>
		public GameObject Get ()
		{
			foreach (var item in pool) {
				if (!item.poolActive) {
					item.poolActive = true;
					return item.instance;
				}
			}
			return MonoBehaviour.Instantiate (mPrefab);
		}
	}
}
