// Part of the engine stand-in (the engine has no such class): the frame loop, which the player
// and the tests drive. One frame runs Start (before a script's first Update), Update on every
// active, enabled script, then the Invokes and coroutines that are due, then LateUpdate, then the
// coroutines waiting for the end of the frame, then the Destroys of the frame. Time advances by
// Step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		/// <summary>
		/// Time moves by this fixed step each frame, whatever the wall clock does, unlike Unity,
		/// where the step follows the real frame time.
		/// </summary>
		public static float Step = 1f / 30f;

		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> s_registered = new HashSet<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<KeyValuePair<float, Action>> s_scheduled = new List<KeyValuePair<float, Action>>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		const float Epsilon = 1e-4f;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		/// <summary>
		/// Unlike Unity, a frame here calls no FixedUpdate and no OnGUI on any script, so code in
		/// those methods never runs under this loop.
		/// </summary>
		public static void RunFrame()
		{
			DestroyPending();
			Time.Advance(Step);
			MonoBehaviour[] scripts = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.m_started || !Runs(mb)) continue;
				mb.m_started = true;
				ScriptMethods.Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && Runs(mb)) ScriptMethods.Call(mb, "Update");
			RunScheduled();
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && Runs(mb)) ScriptMethods.Call(mb, "LateUpdate");
			RunCoroutines(true);
			DestroyPending();
			s_behaviours.RemoveAll(mb => { bool gone = mb.m_destroyed; if (gone) s_registered.Remove(mb); return gone; });
		}

		// Destroys every object, drops every coroutine and Invoke, lifts the finger and sets the time
		// back to 0.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
				if (!go.m_destroyed && go.transform.m_parent == null) Object.DestroyImmediate(go);
			foreach (GameObject go in GameObject.s_all.ToArray()) Object.DestroyImmediate(go);
			GameObject.s_all.Clear();
			s_behaviours.Clear();
			s_registered.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_scheduled.Clear();
			s_toDestroy.Clear();
			Input.Reset();
			Time.ResetTime();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.m_enableCalled; }

		internal static void Register(MonoBehaviour mb)
		{
			if (s_registered.Add(mb)) s_behaviours.Add(mb);
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_toDestroy.Contains(obj)) s_toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (s_toDestroy.Count > 0)
			{
				Object[] batch = s_toDestroy.ToArray();
				s_toDestroy.Clear();
				foreach (Object o in batch) Object.DestroyImmediate(o);
			}
		}

		internal static void Schedule(float at, Action action) { s_scheduled.Add(new KeyValuePair<float, Action>(at, action)); }

		static void RunScheduled()
		{
			foreach (KeyValuePair<float, Action> s in s_scheduled.ToArray())
			{
				if (Time.time + Epsilon < s.Key) continue;
				s_scheduled.Remove(s);
				s.Value();
			}
		}

		// --- Invoke ---

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(inv) || Time.time + Epsilon < inv.at) continue;
				if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.at += inv.repeat; else s_invokes.Remove(inv);
				MethodInfo m = ScriptMethods.Find(inv.owner.GetType(), inv.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else ScriptMethods.Invoke(inv.owner, m, null);
			}
		}

		// --- Coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			if (co.m_done) Finished(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && co.m_routine == routine) Stop(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_owner == (object)owner) Stop(routine);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && (methodName == null || co.m_methodName == methodName)) Stop(co);
		}

		static void Stop(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
		}


		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_endOfFrame != endOfFrame) continue;
				if (co.m_owner.m_destroyed) { Stop(co); continue; }
				if (!Due(co)) continue;
				Advance(co);
				if (co.m_done) Finished(co);
			}
		}

		// A coroutine that waits for one that has just ended goes on in the same frame.
		static void Finished(Coroutine co)
		{
			s_coroutines.Remove(co);
			foreach (Coroutine waiting in s_coroutines.ToArray())
			{
				if (waiting.m_waitCoroutine != co || waiting.m_done) continue;
				Advance(waiting);
				if (waiting.m_done) Finished(waiting);
			}
		}

		static bool Due(Coroutine co)
		{
			if (co.m_endOfFrame) return true;
			if (co.m_waitCoroutine != null) return co.m_waitCoroutine.m_done;
			if (co.m_waitWhile != null) return !co.m_waitWhile();
			if (co.m_resumeAt >= 0f) return Time.time + Epsilon >= co.m_resumeAt;
			return Time.frameCount >= co.m_resumeFrame;
		}

		// Runs the coroutine up to its next yield and notes what that yield waits for.
		static void Advance(Coroutine co)
		{
			co.m_resumeAt = -1f;
			co.m_endOfFrame = false;
			co.m_waitCoroutine = null;
			co.m_waitWhile = null;
			co.m_resumeFrame = Time.frameCount + 1;
			while (true)
			{
				if (co.m_stack.Count == 0) { co.m_done = true; return; }
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
				if (co.m_done) return;
				if (!moved) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y == null) return;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null) { co.m_resumeAt = Time.time + wait.m_Seconds; return; }
				if (y is WaitForEndOfFrame) { co.m_endOfFrame = true; return; }
				Coroutine inner = y as Coroutine;
				if (inner != null) { if (!inner.m_done) co.m_waitCoroutine = inner; return; }
				CustomYieldInstruction custom = y as CustomYieldInstruction;
				if (custom != null)
				{
					if (!custom.keepWaiting) continue;
					co.m_waitWhile = () => custom.keepWaiting;
					return;
				}
				AsyncOperation op = y as AsyncOperation;
				if (op != null) { if (!op.isDone) co.m_waitWhile = () => !op.isDone; return; }
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.m_stack.Push(nested); continue; }
				// WaitForFixedUpdate has no case above and ends here like any other unmatched
				// object, so the coroutine goes on next frame as if it had yielded null; Unity
				// resumes it after the next FixedUpdate instead.
				return;
			}
		}
	}
}
