using UnityEngine;
using System.Collections;

/// <summary>
/// Reuses effect instances; a finished effect returns to the pool on the next Update.
/// </summary>
public class ObjectPool : BaseBehaviour {
	
	public PoolableInterface pooledEffect;
	public int initialPoolSize;
	int currentPoolSize;
	
	Stack pool;
	ArrayList effectsInUse;
	ArrayList finishedEffects;
	
	// Use this for initialization
	void Awake () {
		// Without a prefab the pool disables itself and stays empty.
		if (!pooledEffect) {
			gameObject.SetActive(false);
			return;
		}
		
		pool = new Stack(initialPoolSize);
		effectsInUse = new ArrayList(initialPoolSize);
		finishedEffects = new ArrayList();
		
		currentPoolSize = initialPoolSize;
		
		for (int i = 0; i < currentPoolSize; i++) {
			PoolableInterface newPooled = Instantiate(pooledEffect) as PoolableInterface;
			newPooled.Kill();
			newPooled.transform.parent = transform;
			pool.Push(newPooled);
		}
	}
	
	void Update() {
		// Finished effects are gathered first and removed afterwards, because an ArrayList cannot
		// be changed while it is being enumerated.
		foreach (PoolableInterface p in effectsInUse) {
			if (p.Finished()) {
				finishedEffects.Add(p);
			}
		}
		
		foreach (PoolableInterface p in finishedEffects) {
			effectsInUse.Remove(p);
			pool.Push(p);
		}
		finishedEffects.Clear();
	}
	
	public T GetObject<T>() where T: PoolableInterface {
		// An empty pool grows instead of failing.
		if (pool.Count == 0) {
			IncreaseCapacity();
		}
		
		// The as cast gives null if the prefab is not of type T.
		T popPooled = pool.Pop() as T;

		effectsInUse.Add(popPooled);
		return popPooled;
	}

	void IncreaseCapacity () {
		// Adds as many objects as the current size, doubling capacity: for example a size of 4
		// grows to 8 and then 16. A size of 0 grows to 1.
		for (int i = 0; i < Mathf.Max(currentPoolSize, 1); i++) {
			PoolableInterface newPooled = Instantiate(pooledEffect) as PoolableInterface;
			newPooled.Kill();
			newPooled.transform.parent = transform;
			pool.Push(newPooled);
		}
		
		currentPoolSize = Mathf.Max(currentPoolSize*2, 1);
	}
}
