/*
 * Exposes a private List<T> through read-only members only (Count, indexer, Contains,
 * enumeration), each of which forwards to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Debugging_ZenmevelReadonlyList<T> : IEnumerable<T>
{
	private readonly List<T> list = new List<T>();

	public Debugging_ZenmevelReadonlyList()
	{
	}

	public bool Contains( T Item )
	{
		return list.Contains( Item );
	}

	public int Count
	{
		get { return list.Count; }
	}

	public T this[int index]
	{
		get { return list[index]; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		return list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return list.GetEnumerator();
	}
}
