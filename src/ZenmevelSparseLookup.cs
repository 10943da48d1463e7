using System;
using System.Collections.Generic;

/// <summary>
/// Wraps a List and Dictionary in a way that they are kept in sync. The list is an optimization to allow
/// cheap linear scans in the small cases where the hash seems to be wasteful. Coupling this with the dictionary
/// gives you O(1) retrieval from a list (when desired), linear scan with easy sorting and so on. Y'know.
/// </summary>
public class ZenmevelSparseLookup<K, T> {
	private readonly Dictionary<K, T> internalCollection = new Dictionary<K, T>();
	private readonly List<ZenmevelSparseLookupPair<K, T>> internalList = new List<ZenmevelSparseLookupPair<K, T>>();
	private ZenmevelSparseLookup() { }
	public static ZenmevelSparseLookup<K, T> Create() {
		ZenmevelSparseLookup<K, T> result = new ZenmevelSparseLookup<K, T>();
		return result;
	}

	public void AddPair(K Key, T Item) {
		this.internalCollection[Key] = Item;

		//also, see if we already have a match!
		ZenmevelSparseLookupPair<K, T> pair;
		bool foundOne = false;
		// Linear scan costs O(n) per add; it does not stop at the first match, so every pair with
		// an equal key gets the new value.
		for (int i = 0; i < this.internalList.Count; i++) {
			pair = this.internalList[i];
			// A null key never gets here, because the dictionary indexer above throws
			// ArgumentNullException first.
			if (pair.Key.Equals(Key)) {
				pair.Value = Item;
				foundOne = true;
			}
		}
		if (!foundOne) {
			pair = new ZenmevelSparseLookupPair<K, T>();
			pair.Key = Key;
			pair.Value = Item;
			this.internalList.Add(pair);
		}
	}

	public T GetItemForKey(K Key) {
		// A missing key gives default(T), such as null or 0, which looks the same as a stored
		// default; call GetHasKey to tell them apart.
		if (!this.internalCollection.ContainsKey(Key)) return default(T);
		return this.internalCollection[Key];
	}

	public bool GetHasKey(K Key) {
		return this.internalCollection.ContainsKey(Key);
	}

	public int GetPairCount() {
		// The count comes from the dictionary, so it matches the list only while both stay in
		// sync.
		return this.internalCollection.Count;
	}

	/// <summary>
	/// Indexes follow the list's current order, so a Sort changes which pair sits at each position.
	/// </summary>
	public ZenmevelSparseLookupPair<K, T> GetPairByIndex(int Index) {
		//sometimes these are *large* so we don't want to make copies; use with caution!
		return internalList[Index];
	}

	public void Clear() {
		this.internalCollection.Clear();
		this.internalList.Clear();
	}

	public void RemovePairByKey(K Key) {
		this.internalCollection.Remove(Key);
		for (int i = 0; i < this.internalList.Count; i++) {
			// Only the first matching pair is removed.
			if (this.internalList[i].Key.Equals(Key) ) {
				this.internalList.RemoveAt(i);
				return;
			}
		}
	}

	public void SetItemForKey(K Key, T Item) {
		// A new key is fully stored by AddPair, so the writes below only repeat it.
		if (!this.internalCollection.ContainsKey(Key)) {
			this.AddPair(Key, Item);
		}
		this.internalCollection[Key] = Item;
		for (int i = 0; i < this.internalList.Count; i++) {
			if (this.internalList[i].Key.Equals(Key) ) {
				this.internalList[i].Value = Item;
				return;
			}
		}
	}

	/// <summary>
	/// very dangerous method - this will change the order of things in the list, but the dictionary will retain its access by key!
	/// </summary>
	public void Sort(Comparison<ZenmevelSparseLookupPair<K, T>> Comparer) {
		this.internalList.Sort(Comparer);
	}

	/// <summary>
	/// Casts away the distinction between the dictionary and list so that you can pretend that
	/// it is a simple dictionary, and just lose your ability to sort the list.
	/// </summary>
	public T this[K key] {
		get {
			return GetItemForKey(key);
		}
		set {
			SetItemForKey( key, value );
		}
	}
}
