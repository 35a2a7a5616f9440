using System.Collections.Generic;
using UnityEngine;

namespace CALRERO
{
	public static class ListExtensions
	{
		/// <summary>
		/// 리스트의 요소 교환
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="i"></param>
		/// <param name="k"></param>
		public static void SwapAt<T>(this List<T> list, int i, int k)
		{
			T entry = list[i];
			list[i] = list[k];
			list[k] = entry;
		}

		/// <summary>
		/// 리스트 섞기
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="start"></param>
		/// <param name="count"></param>
		public static void Shuffle<T>(this List<T> list, int start, int count)
		{
			// Start is clamped to 0 and count is cut to the items that remain. For example, Count
			// 10, start 7, count 5 shuffles 3 items. A zero or negative result does nothing.
			start = Mathf.Max(start, 0);
			count = Mathf.Min(list.Count - start, count);

			for (int i = start; i < start + count; i++)
			{
				// The integer Random.Range excludes its upper bound, so the index stays within
				// [start, start + count).
				int randomIndex = Random.Range(start, start + count);
				list.SwapAt(i, randomIndex);
			}
		}

		/// <summary>
		/// 리스트를 섞기
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		public static void Shuffle<T>(this List<T> list)
		{
			list.Shuffle(0, list.Count);
		}

		/// <summary>
		/// 리스트의 끝 요소 제거 (단일)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		public static void RemoveLast<T>(this List<T> list)
		{
			list.RemoveLast(1);
		}

		/// <summary>
		/// 리스트의 끝 요소 제거 (복수)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="count"></param>
		public static void RemoveLast<T>(this List<T> list, int count)
		{
			// Throws if count is larger than the list length or negative. RemoveLast() on an empty
			// list therefore throws.
			list.RemoveRange(list.Count - count, count);
		}

		/// <summary>
		/// RemoveLast() + GetLast() 를 겸용 할 수 있는 함수
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <returns></returns>
		public static T PopLast<T>(this List<T> list)
		{
			// Throws ArgumentOutOfRangeException on an empty list.
			T result = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return result;
		}
	}
}
