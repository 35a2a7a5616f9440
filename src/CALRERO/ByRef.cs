/*
 * Wraps a reference in a class so holders share one slot.
 */
using UnityEngine;

namespace CALRERO
{
	public class ByRef<T> where T : class
	{
		public T obj;
	}
}
