// Stands in for the engine's Resources: assets read from the folder Resources.Root (the game's
// Resources/ folder, copied beside the program). A prefab is a text file <path>.prefab naming its
// components, one a line, with "  field: value" lines under a component to set its fields. Any
// other <path>.<ext> file loads as a TextAsset. Art that is not there loads as a blank placeholder
// of the asked type (a missing env or vfx prefab as a blank object); a missing view, or a missing unit
// model (the game loads its placeholder unit instead), loads as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static readonly List<Object> s_placeholders = new List<Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			Object asset = LoadFile(path);
			if (asset != null)
			{
				if (type.IsInstanceOfType(asset)) return asset;
				GameObject prefab = asset as GameObject;
				if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
				if (!IsArt(type)) return null;
			}
			if (IsArt(type)) return Placeholder(path, type);
			// An environment or effect (the game names its assets "kind.name") that is not
			// shipped is art too: a blank object, or a blank texture/clip for an untyped load.
			Type art = ArtKind(path);
			return art != null && type.IsAssignableFrom(art) ? Placeholder(path, art) : null;
		}

		static Type ArtKind(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			int dot = name.IndexOf('.');
			switch (dot < 0 ? "" : name.Substring(0, dot))
			{
				case "env": case "vfx": return typeof(GameObject);
				case "tex": return typeof(Texture2D);
				case "audio": return typeof(AudioClip);
				default: return null;
			}
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_asset = Load(path, type) }; }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Root, (path ?? "").Trim('/'));
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				{
					string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					Object asset = LoadFile(rel);
					if (asset != null && systemTypeInstance.IsInstanceOfType(asset) && !found.Contains(asset)) found.Add(asset);
				}
			return Object.TypedArray(systemTypeInstance, found);
		}

		// Loaded assets and placeholders of the asked type (the engine also counts scene objects).
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in s_loaded.Values.Concat(s_placeholders))
			{
				if (o == null) continue;
				if (type.IsInstanceOfType(o)) found.Add(o);
				GameObject go = o as GameObject;
				if (go != null) found.AddRange(go.GetComponentsInChildren(type, true));
			}
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (go.m_destroyed) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return Object.TypedArray(type, found.Distinct().ToList());
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

		public static void UnloadAsset(Object assetToUnload)
		{
			if (ReferenceEquals(assetToUnload, null)) return;
			foreach (string key in s_loaded.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) s_loaded.Remove(key);
			s_placeholders.Remove(assetToUnload);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// Art and other engine assets that a blank placeholder can stand for.
		static bool IsArt(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
				&& !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
				&& !typeof(TextAsset).IsAssignableFrom(type);
		}

		internal static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
			{
				GameObject.s_creatingAsset = true;
				try { s_placeholders.Add(new GameObject(name)); } finally { GameObject.s_creatingAsset = false; }
				return s_placeholders[s_placeholders.Count - 1];
			}
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			s_placeholders.Add(o);
			return o;
		}

		static Object LoadFile(string path)
		{
			Object asset;
			string full = Path.Combine(Root, path);
			if (s_loaded.TryGetValue(full, out asset) && asset != null) return asset;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string prefab = full + ".prefab";
			if (File.Exists(prefab)) asset = Prefab.Load(prefab, Path.GetFileName(path));
			else
			{
				string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
				if (file == null) return null;
				asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			s_loaded[full] = asset;
			return asset;
		}
	}
}
