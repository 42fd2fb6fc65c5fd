// Part of the engine stand-in (the engine has no such class): reads the stand-in's prefab text
// files and makes copies of game objects (Instantiate), as the engine does with its serialized
// prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Prefab
	{
		const int MaxBlankDepth = 3;

		// A prefab file: one component type name a line; "  field: value" under a component sets a field
		// (for an engine-object field, or an array or list of them, the value names child objects by
		// their paths, space separated; for an asset field, blank assets by their names); "> Path/To/Child"
		// puts the lines after it on that child object (made if missing), "> " alone on the root again
		// ("." names the root in a path).
		// "  field.member: value" sets a member of a field of a plain serializable class, and
		// "  field.N.member: value" one of the N-th element of an array field of them (the array
		// grows as needed). A vector is written "x y z", a rect "x y w h"; under an engine component
		// (Transform, BoxCollider, ...) the names are its properties ("  label.text: ..." sets an iGUI
		// element's text, a public field of the engine's GUIContent), and a line "GameObject" takes
		// the object's own (its layer, by the layer's name).
		// A serializable class is made as the engine makes it: without running a constructor when
		// it has no parameterless one.
		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static GameObject Load(string file, string name)
		{
			GameObject root;
			GameObject.s_creatingAsset = true;
			try
			{
				root = new GameObject(name);
				GameObject target = root;
				object current = null;
				List<Action> references = new List<Action>();
				foreach (string raw in File.ReadAllLines(file))
				{
					if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
					if (raw.StartsWith(">"))
					{
						target = Child(root, raw.Substring(1).Trim());
						current = null;
						continue;
					}
					if (char.IsWhiteSpace(raw[0]))
					{
						int colon = raw.IndexOf(':');
						if (current == null || colon < 0) { Debug.LogError(file + ": cannot read line '" + raw + "'"); continue; }
						SetField(root, current, raw.Substring(0, colon).Trim(), raw.Substring(colon + 1).Trim(), file, references);
						continue;
					}
					// "GameObject" puts the fields after it on the object itself (its layer, by name).
					if (raw.Trim() == "GameObject") { current = target; continue; }
					Type type = TypeFinder.Find(raw.Trim());
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError(file + ": no component type '" + raw.Trim() + "'"); current = null; continue; }
					current = target.GetComponent(type);
					if (current == null || current.GetType() != type) current = target.AddComponent(type);
				}
				foreach (Action reference in references) reference();
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
					if (!(c is Transform)) FillBlanks(c, 1, new HashSet<Type> { c.GetType() });
			}
			finally { GameObject.s_creatingAsset = false; }
			return root;
		}

		static GameObject Child(GameObject root, string path)
		{
			GameObject at = root;
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// "." is the object itself (a field that names the prefab's root).
				if (part == ".") continue;
				Transform child = at.transform.Find(part);
				if (child == null)
				{
					child = new GameObject(part).transform;
					child.SetParent(at.transform, false);
				}
				at = child.gameObject;
			}
			return at;
		}

		// The child object at the path, or its component of the type (added if missing). An asset
		// field (a clip, a texture, ...) gets a blank asset named after the path, as art is not shipped.
		static Object Reference(GameObject root, string path, Type type)
		{
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Resources.Placeholder(path, type);
			GameObject go = Child(root, path);
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			return go.GetComponent(type) ?? go.AddComponent(type);
		}

		static void SetField(GameObject root, object c, string fieldName, string value, string file, List<Action> references)
		{
			int dot = fieldName.IndexOf('.');
			if (dot > 0)
			{
				string head = fieldName.Substring(0, dot), rest = fieldName.Substring(dot + 1);
				FieldInfo hf = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == head);
				if (hf == null) { Debug.LogError(file + ": " + c.GetType().Name + " has no field '" + head + "'"); return; }
				object item;
				if (hf.FieldType.IsArray)
				{
					Type et = hf.FieldType.GetElementType();
					Array items = (Array)hf.GetValue(c) ?? Array.CreateInstance(et, 0);
					int index = int.Parse(rest.Substring(0, rest.IndexOf('.')), CultureInfo.InvariantCulture);
					rest = rest.Substring(rest.IndexOf('.') + 1);
					if (items.Length <= index)
					{
						Array grown = Array.CreateInstance(et, index + 1);
						Array.Copy(items, grown, items.Length);
						items = grown;
					}
					item = items.GetValue(index) ?? New(et);
					items.SetValue(item, index);
					hf.SetValue(c, items);
				}
				else if (hf.FieldType.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(hf.FieldType))
				{
					// A list field is written as an array is (the engine serializes both alike).
					Type et = hf.FieldType.GetGenericArguments()[0];
					System.Collections.IList items = (System.Collections.IList)hf.GetValue(c) ?? (System.Collections.IList)Activator.CreateInstance(hf.FieldType);
					int index = int.Parse(rest.Substring(0, rest.IndexOf('.')), CultureInfo.InvariantCulture);
					rest = rest.Substring(rest.IndexOf('.') + 1);
					while (items.Count <= index)
					{
						items.Add(null);
					}
					item = items[index] ?? New(et);
					items[index] = item;
					hf.SetValue(c, items);
				}
				else
				{
					item = hf.GetValue(c) ?? New(hf.FieldType);
					hf.SetValue(c, item);
				}
				SetField(root, item, rest, value, file, references);
				return;
			}
			// The engine's own plain classes keep their settings in public fields (a label's GUIContent text).
			FieldInfo f = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == fieldName)
				?? (c.GetType().Assembly == typeof(Object).Assembly ? c.GetType().GetField(fieldName) : null);
			// The engine's own objects keep their settings in properties: a number, a name (a layer)
			// or a vector "x y z" (a transform's localPosition, a collider's size).
			PropertyInfo p = f != null || c.GetType().Assembly != typeof(Object).Assembly ? null : c.GetType().GetProperty(fieldName);
			if (p != null && p.CanWrite)
			{
				float number;
				if (fieldName == "layer" && !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) { p.SetValue(c, LayerMask.NameToLayer(value)); return; }
				p.SetValue(c, Value(p.PropertyType, value));
				return;
			}
			if (f == null) { Debug.LogError(file + ": " + c.GetType().Name + " has no field '" + fieldName + "'"); return; }
			Type t = f.FieldType;
			Type element = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
			if (typeof(Object).IsAssignableFrom(element))
			{
				string[] paths = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				references.Add(() =>
				{
					Object[] objects = paths.Select(p => Reference(root, p, element)).ToArray();
					if (t == element) { f.SetValue(c, objects.FirstOrDefault()); return; }
					Array array = Array.CreateInstance(element, objects.Length);
					Array.Copy(objects, array, objects.Length);
					f.SetValue(c, t.IsArray ? array : Activator.CreateInstance(t, array));
				});
				return;
			}
			f.SetValue(c, Value(t, value));
		}

		// A plain value: a string, bool, enum or number, or a vector "x y z" or rect "x y w h".
		static object Value(Type t, string value)
		{
			if (t == typeof(string)) return value;
			if (t == typeof(bool)) return bool.Parse(value);
			if (t.IsEnum) return Enum.Parse(t, value, true);
			float[] n = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
			if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
			return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
		}

		// Gives every unset serialized engine-object field a blank element named after the field, in
		// its container (see ContainerOf).
		static void FillBlanks(Component c, int depth, HashSet<Type> path)
		{
			List<FieldInfo> fields = SerializedFields(c.GetType()).ToList();
			foreach (FieldInfo f in fields)
				FillBlank(c, f, fields, depth, path);
		}

		static void FillBlank(Component c, FieldInfo f, List<FieldInfo> fields, int depth, HashSet<Type> path)
		{
			Type t = f.FieldType;
			object value = f.GetValue(c);
			// As in the engine, a serialized string, array or list is never null: unset, it is empty.
			if (t == typeof(string))
			{
				if (value == null) f.SetValue(c, string.Empty);
				return;
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (value == null) f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
				return;
			}
			if (!typeof(Object).IsAssignableFrom(t) || (value as Object) != null) return;
			// A GameObject field hidden from the inspector is the scripts' own to set (no prefab
			// sets it): it stays null.
			if (t == typeof(GameObject) && f.IsDefined(typeof(HideInInspector), false)) return;
			if (t == typeof(GameObject))
			{
				f.SetValue(c, BlankChild(c, f.Name, fields, depth, path));
			}
			else if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract || path.Contains(t)) return;
				GameObject child = BlankChild(c, f.Name, fields, depth, path);
				Component blank = t == typeof(Transform) ? child.transform : child.GetComponent(t) ?? child.AddComponent(t);
				if (blank == null) return;
				f.SetValue(c, blank);
				if (depth < MaxBlankDepth && !(blank is Transform))
					FillBlanks(blank, depth + 1, new HashSet<Type>(path) { t });
			}
			else if (!t.IsAbstract && t != typeof(Object))
			{
				try { f.SetValue(c, Resources.Placeholder(f.Name, t)); }
				catch (MissingMethodException) { }
			}
		}

		const string ContainerWord = "Container";

		// A screen's panel holds the elements named after it: the container of an element is the field
		// beside it named "<stem>Container" whose stem begins the element's name (or is its name; any
		// case; the longest such stem): "NameEntryContainer" holds "NameEntryTextField",
		// "FightButtonContainer" "fightButton", so that hiding the panel hides them; a blank container is
		// made first. Null: none, and for a container (one inside another is placed by the file).
		static Transform ContainerOf(Component c, string name, List<FieldInfo> fields, int depth, HashSet<Type> path)
		{
			if (name.EndsWith(ContainerWord, StringComparison.Ordinal)) return null;
			FieldInfo container = fields
				.Where(x => x.Name != name && x.Name.Length > ContainerWord.Length && x.Name.EndsWith(ContainerWord, StringComparison.Ordinal))
				.Where(x =>
				{
					int stem = x.Name.Length - ContainerWord.Length;
					return name.StartsWith(x.Name.Substring(0, stem), StringComparison.OrdinalIgnoreCase) && (name.Length == stem || !char.IsLower(name[stem]));
				})
				.OrderByDescending(x => x.Name.Length).FirstOrDefault();
			if (container == null) return null;
			FillBlank(c, container, fields, depth, path);
			return TransformOf(container.GetValue(c) as Object);
		}

		// The blank element's object: the child of that name in its container (or on the component's
		// object) that the file made for other lines (a path under it, its settings), else a new one.
		static GameObject BlankChild(Component c, string name, List<FieldInfo> fields, int depth, HashSet<Type> path)
		{
			Transform parent = ContainerOf(c, name, fields, depth, path) ?? c.transform;
			Transform made = parent.Find(name);
			if (made != null) return made.gameObject;
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			return child;
		}

		// Fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized],
		// declared on the script's own classes (not on the engine's).
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!Serializable(f.FieldType)) continue;
					yield return f;
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
			if (t.Assembly == typeof(Object).Assembly) return true;
			return t.IsSerializable;
		}

		// --- Instantiate ---

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Material mat = original as Material;
				Object copy = mat != null ? new Material(mat) : original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root;
			GameObject.s_creatingAsset = true;
			try { root = CopyTree(source, map); }
			finally { GameObject.s_creatingAsset = false; }
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			root.SetAsset(false);
			if (parent != null) root.transform.SetParent(parent, worldPositionStays);
			else root.RefreshHierarchy();
			return go != null ? (Object)root : (Object)map[comp];
		}

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null) return go.transform;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = dst;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
				dst.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.m_parent = dst.transform;
				dst.transform.m_children.Add(childCopy.transform);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			// The stand-in's own components (camera, audio source, ...) keep their settings in plain fields.
			for (Type t = src.GetType(); t != null && t.Assembly == typeof(Object).Assembly && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		// Engine objects inside the copied tree point at their copies; arrays, lists and plain
		// serializable classes (the engine's too) are copied; everything else is shared.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 8) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			// The engine's own serializable classes (GUIContent, GUIStyle, ...) are copied too, as the
			// engine copies all serialized data: a copy's label is its own.
			if (t.IsValueType || !t.IsSerializable) return value;
			object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
