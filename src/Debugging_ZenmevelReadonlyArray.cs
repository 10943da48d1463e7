/*
 * Wraps a fixed-length list that exposes only reads: the constructor fills it with Size slots of
 * default(T), and the class offers no setter. Length, the indexer, Contains and enumeration all
 * read straight through to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Debugging_ZenmevelReadonlyArray<T> : IEnumerable<T>
{
	private readonly List<T> list;

	public Debugging_ZenmevelReadonlyArray( int Size )
	{
		// Capacity is set to Size up front so the loop below fills it without regrowing.
		list = new List<T>( Size );
		for ( int i = 0; i < Size; i++ )
			list.Add( default( T ) );
	}

	public bool Contains( T Item )
	{
		return list.Contains( Item );
	}

	public int Length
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
