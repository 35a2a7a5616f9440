using System;
using System.Collections.Generic;

/// <summary>
/// Pool of reusable objects. The constructor makes count objects up front with the factory; pop
/// hands one out (making a new one when the pool is empty) and push takes it back.
/// </summary>
public class CGameObjectPool<T> where T : class
{
	private Stack<T> objects = new Stack<T>();
	private Func<T> factory;

	public CGameObjectPool(int count, Func<T> factory)
	{
		this.factory = factory;
		for (int i = 0; i < count; i++)
		{
			this.objects.Push(factory());
		}
	}

	public T pop()
	{
		if (this.objects.Count > 0)
		{
			return this.objects.Pop();
		}
		return this.factory();
	}

	public void push(T obj)
	{
		this.objects.Push(obj);
	}
}
