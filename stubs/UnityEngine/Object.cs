// Stand-in for the Unity engine (UnityEngine.dll): the members the game calls, doing what Unity does
// with them, simply. The object model, the frame loop and coroutines are real; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives engine objects Unity's null semantics, where a destroyed object compares equal to null
	/// and tests false, and clones hierarchies by first copying the objects, then copying their
	/// serialized fields with references remapped through a map from originals to copies.
	/// </summary>
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Host.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which keeps the object through scene loads; Host.Clear
		/// destroys it along with the rest.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Host.objects.ToArray())
				if (go && go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c) && c) return c;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.objects.Where(go => go && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).Where(c => c).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies the hierarchy as Unity serializes it: public and [SerializeField] fields, references
		// into the copied hierarchy pointing at the copies; other fields keep their initial values.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only a Component or a GameObject can be cloned here: any other asset fails this
			// cast, while Unity's Instantiate copies any Object.
			var source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			Host.loading++;
			var copy = CopyHierarchy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Host.loading--;
			if (copy.activeInHierarchy) Host.Activate(copy, true);
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeSelfValue = source.activeSelf;
			map[source] = go;
			foreach (var c in source.components)
			{
				if (c is Transform t)
				{
					var copy = t is RectTransform ? go.AddComponentRaw(typeof(RectTransform)) : go.transform;
					((Transform)copy).CopyFrom(t);
					map[c] = copy;
				}
				else
					map[c] = go.AddComponentRaw(c.GetType());
			}
			foreach (Transform child in source.transform.children)
				CopyHierarchy(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f)) continue;
					bool skip;
					var value = CloneValue(f.GetValue(from), f.FieldType, map, out skip);
					if (!skip) f.SetValue(to, value);
				}
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static object CloneValue(object value, Type type, Dictionary<Object, Object> map, out bool skip)
		{
			skip = false;
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (type.IsValueType || value is string) return value;
			if (value is Array array)
			{
				var element = type.GetElementType();
				var result = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(CloneValue(array.GetValue(i), element, map, out skip), i);
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var element = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CloneValue(item, element, map, out skip));
				return list;
			}
			if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !(value is IDictionary))
			{
				var copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, value.GetType(), map);
				return copy;
			}
			skip = true;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
