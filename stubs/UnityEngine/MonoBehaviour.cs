// Stands in for the engine's MonoBehaviour: a script whose Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable and OnDestroy are found by name and called by the frame loop, with
// coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_enableCalled, m_started;

		public bool useGUILayout { get; set; } = true;
		public bool runInEditMode { get; set; }

		public static void print(object message) { Debug.Log(message); }

		// Brings the script's Awake/OnEnable/OnDisable in line with its object's state.
		internal void SyncState()
		{
			if (m_destroyed || m_gameObject == null) return;
			bool active = m_gameObject.activeInHierarchy;
			if (active && !m_awoken)
			{
				m_awoken = true;
				ScriptMethods.Call(this, "Awake");
				if (m_destroyed) return;
				active = m_gameObject.activeInHierarchy;
			}
			bool shouldRun = active && enabled;
			if (shouldRun && !m_enableCalled)
			{
				m_enableCalled = true;
				FrameLoop.Register(this);
				ScriptMethods.Call(this, "OnEnable");
			}
			else if (!shouldRun && m_enableCalled)
			{
				m_enableCalled = false;
				ScriptMethods.Call(this, "OnDisable");
			}
			if (!active) FrameLoop.StopCoroutines(this, null);
		}

		internal override void DestroyComponent()
		{
			if (m_destroyed) return;
			if (m_enableCalled)
			{
				m_enableCalled = false;
				ScriptMethods.Call(this, "OnDisable");
			}
			FrameLoop.StopCoroutines(this, null);
			FrameLoop.CancelInvokes(this, null);
			if (m_awoken) ScriptMethods.Call(this, "OnDestroy");
			base.DestroyComponent();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			return FrameLoop.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = ScriptMethods.FindMessage(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			IEnumerator routine = result as IEnumerator;
			return routine == null ? null : FrameLoop.StartCoroutine(this, routine, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine) { FrameLoop.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { FrameLoop.StopCoroutine(this, routine); }
		public void StopCoroutine(string methodName) { FrameLoop.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { FrameLoop.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { FrameLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { FrameLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { FrameLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { FrameLoop.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return FrameLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return FrameLoop.IsInvoking(this, methodName); }
	}

	// Finds and calls a script's message methods (public or not, declared on the script or a base).
	internal static class ScriptMethods
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_noArg = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (s_noArg.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_noArg[(type, name)] = m;
			return m;
		}

		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(Flags).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
				MethodInfo one = ms.FirstOrDefault(x => x.GetParameters().Length == 1 &&
					(value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				MethodInfo none = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (value != null && one != null) return one;
				if (none != null) return none;
				if (one != null) return one;
			}
			return null;
		}

		// Calls a message method; an exception is logged as the engine does, and the frame goes on.
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return;
			object result = Invoke(mb, m, null);
			IEnumerator routine = result as IEnumerator;
			// Any message method that returns IEnumerator is started as a coroutine here, Awake,
			// OnEnable, OnDisable and OnDestroy included, whereas the engine lets only some
			// messages, such as Start, run as coroutines.
			if (routine != null && !mb.m_destroyed) FrameLoop.StartCoroutine(mb, routine, name);
		}

		// Calls a no-argument method of any object by name, if it has one (ScriptableObject's Awake, OnEnable).
		internal static void CallPlain(object target, string name)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				if (m != null) { Invoke(target, m, null); return; }
			}
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}

	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			Type found;
			if (s_cache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (found != null) break;
			}
			if (found != null) s_cache[name] = found;
			return found;
		}
	}
}
