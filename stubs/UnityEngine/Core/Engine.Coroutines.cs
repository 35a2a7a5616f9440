// Stand-in for the Unity engine: coroutines and Invoke calls of the stand-in's control class.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour m_Owner;
			internal string m_Method;
			internal float m_Time;
			internal float m_Repeat;
		}

		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static bool s_EndOfFrame;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Root = routine;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(c.m_Owner, owner) && which(c)) Finish(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			s_Coroutines.Remove(c);
		}

		/// <summary>Runs a coroutine to its next yield: a yielded IEnumerator runs nested, anything else is waited for.</summary>
		static void Advance(Coroutine c)
		{
			while (c.m_Stack.Count > 0)
			{
				IEnumerator e = c.m_Stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					c.m_Stack.Push((IEnumerator)y);
					continue;
				}
				c.m_Wait = y;
				c.m_WakeFrame = Time.frameCount + (y is WaitForEndOfFrame && !s_EndOfFrame ? 0 : 1);
				WaitForSeconds seconds = y as WaitForSeconds;
				if (seconds != null) c.m_WakeTime = Time.time + seconds.m_Seconds;
				return;
			}
			Finish(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (Time.frameCount < c.m_WakeFrame) return false;
			object y = c.m_Wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= c.m_WakeTime;
			if (y is Coroutine) return ((Coroutine)y).m_Done;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			// WaitForFixedUpdate also ends up here, so it resumes after the next frame's Update,
			// as yield null does; Unity resumes it right after FixedUpdate instead.
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			s_EndOfFrame = endOfFrame;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed) Finish(c);
				else if (Ready(c, endOfFrame)) Advance(c);
			}
			s_EndOfFrame = false;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			Invocation i = new Invocation();
			i.m_Owner = owner;
			i.m_Method = method;
			i.m_Time = Time.time + time;
			i.m_Repeat = repeat;
			s_Invokes.Add(i);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.m_Time > Time.time || !s_Invokes.Contains(i)) continue;
				if (i.m_Repeat < 0f) s_Invokes.Remove(i);
				else i.m_Time += Math.Max(i.m_Repeat, 0.001f);
				if (i.m_Owner.m_Destroyed) s_Invokes.Remove(i);
				else Call(i.m_Owner, i.m_Method);
			}
		}
	}
}
