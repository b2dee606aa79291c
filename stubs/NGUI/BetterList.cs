// Stand-in for NGUI 2.x: BetterList<T>, a list with a public buffer and size.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get
		{
			// Any index from size up to the end of the buffer throws here; NGUI's indexer reads or
			// writes the buffer slot with no check against size.
			if (i < 0 || i >= size) throw new IndexOutOfRangeException();
			return buffer[i];
		}
		set
		{
			if (i < 0 || i >= size) throw new IndexOutOfRangeException();
			buffer[i] = value;
		}
	}

	void Grow()
	{
		T[] next = new T[buffer == null ? 32 : buffer.Length * 2];
		if (buffer != null) Array.Copy(buffer, next, size);
		buffer = next;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (index < 0 || index > size) throw new ArgumentOutOfRangeException("index");
		if (buffer == null || size == buffer.Length) Grow();
		Array.Copy(buffer, index, buffer, index + 1, size - index);
		buffer[index] = item;
		size++;
	}

	public bool Contains(T item)
	{
		return buffer != null && Array.IndexOf(buffer, item, 0, size) >= 0;
	}

	public bool Remove(T item)
	{
		int i = buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) throw new ArgumentOutOfRangeException("index");
		size--;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear()
	{
		if (buffer != null) Array.Clear(buffer, 0, size);
		size = 0;
	}

	public T[] ToArray()
	{
		T[] copy = new T[size];
		if (size > 0) Array.Copy(buffer, copy, size);
		return copy;
	}

	public void Sort(Comparison<T> comparer)
	{
		if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer));
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
