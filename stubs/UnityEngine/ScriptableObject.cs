// Stands in for the engine's ScriptableObject: a data object that is not on a game object.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(TypeFinder.Find(className)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null) return null;
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			ScriptMethods.CallPlain(o, "Awake");
			ScriptMethods.CallPlain(o, "OnEnable");
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
