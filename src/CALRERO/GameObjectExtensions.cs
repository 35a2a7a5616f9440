using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

namespace CALRERO
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// GameObject의 자식 컴포넌트 받아오기 (존재하지 않으면 null 반환)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="go"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static T GetChildComponent<T>(this GameObject go, string path = null) where T : Component
		{
			return go.GetChildComponent<T>(path, false);
		}

		/// <summary>
		/// GameObject의 자식 컴포넌트 받아오기 (존재하지 않으면 null 반환, logIfNotFound 이면 로그 출력)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="go"></param>
		/// <param name="path"></param>
		/// <param name="logIfNotFound"></param>
		/// <returns></returns>
		public static T GetChildComponent<T>(this GameObject go, string path, bool logIfNotFound) where T : Component
		{
			Transform target = go ? go.transform : null;
			// A null go gives a null result. A null or empty path looks on go itself rather than
			// on a child.
			target = target && !string.IsNullOrEmpty(path) ? target.Find(path) : target;

			T comp = null;

			if (target != null)
			{
				comp = target.GetComponent<T>();

				if (logIfNotFound && comp == null)
				{
					WriteLog.LogWarning(" >> 컴포넌트[" + typeof(T) + "]를 찾지 못 했습니다. Path: " + path + ", Object: " + target.name);
				}
			}
			else if (logIfNotFound)
			{
				WriteLog.LogWarning(" >> 찾지 못 했습니다. Path: " + path);
			}

			return comp;
		}

		/// <summary>
		/// 로직에서 GameObject.Find() 대신 쓰면 됩니다.
		/// </summary>
		/// <param name="go"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static GameObject FindChild(this GameObject go, string name)
		{
			GameObject result = null;

			if (go)
			{
				// Transform.Find searches only below go: a direct child name, or a path joined
				// with '/'. It never searches the whole scene.
				Transform source = go.transform.Find(name);

				if (source)
				{
					result = source.gameObject;
				}
			}

			return result;
		}

		/// <summary>
		/// null check 를 포함한 Get
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="go"></param>
		/// <returns></returns>
		public static T SafeGetComponent<T>(this GameObject go) where T : Component
		{
			// Unity's bool conversion also treats a destroyed object as absent, so that case
			// returns null too.
			return go ? go.GetComponent<T>() : null;
		}

		/// <summary>
		/// null check 를 포함한 Get
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="comp"></param>
		/// <returns></returns>
		public static T SafeGetComponent<T>(this Component comp) where T : Component
		{
			return comp ? comp.GetComponent<T>() : null;
		}

		/// <summary>
		/// 포문으로 children 돌리는 대신 foreach 사용
		/// </summary>
		/// <param name="root"></param>
		/// <returns></returns>
		public static IEnumerable<GameObject> AllChildren(this GameObject root)
		{
			// Depth-first, pre-order: the root comes first, then each child's whole subtree in
			// sibling order. Each depth level adds one nested iterator.
			yield return root;

			foreach (Transform child in root.transform)
			{
				var nodes = AllChildren(child.gameObject);

				foreach (GameObject node in nodes)
				{
					yield return node;
				}
			}
		}

		/// <summary>
		/// foreach를 만들기 힘들면 이걸 사용
		/// </summary>
		/// <param name="root"></param>
		/// <param name="f"></param>
		public static void DoAllChildren(this GameObject root, System.Action<GameObject> f)
		{
			// f is also called on root itself, not only on its descendants.
			var nodes = AllChildren(root);

			foreach (GameObject node in nodes)
			{
				f(node);
			}
		}
	}
}
