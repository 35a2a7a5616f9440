// Stand-in for NGUI's BetterList: a growable list whose count is the public field `size`, as
// UICamera.list is read by the game. Written from the game's callers; nothing is drawn.
using System;

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		int index = Array.IndexOf(buffer, item, 0, size);
		if (index < 0)
		{
			return false;
		}
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
		return true;
	}

	public void Clear()
	{
		Array.Clear(buffer, 0, size);
		size = 0;
	}
}
