// Stand-in for the Unity engine: Object, the base of engine objects. A destroyed object compares
// equal to null; Destroy takes effect at the end of the frame; Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		// Destroyed at the end of the current frame.
		internal static readonly List<Object> pendingDestroys = new List<Object>();

		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		// A destroyed object equals null (and any other destroyed object).
		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = IsAlive(a), aliveB = IsAlive(b);
			if(!aliveA || !aliveB)
			{
				return aliveA == aliveB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public static void Destroy(Object obj)
		{
			if(IsAlive(obj) && !pendingDestroys.Contains(obj))
			{
				pendingDestroys.Add(obj);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		// A copy of a GameObject (with its children), of a component's GameObject (giving the copy's
		// component) or of a TextAsset; null for nothing.
		public static Object Instantiate(Object original)
		{
			if(!IsAlive(original))
			{
				return null;
			}
			return original.Copy();
		}

		internal virtual Object Copy()
		{
			throw new ArgumentException("The stand-in cannot copy a " + GetType().Name);
		}

		// The object (a component: its GameObject) stays when Application.LoadLevel changes the scene.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if(target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if(go != null)
			{
				go.keepOnLoad = true;
			}
		}

		// The live GameObjects of that type, or the components of that type on them, in an array
		// of that element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(GameObject go in GameObject.all)
			{
				if(!go.activeInHierarchy)
				{
					continue;
				}
				if(type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach(Component c in go.components)
				{
					if(type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		// Copies what Unity saves with a component: the public fields its own classes declare (the
		// engine's base classes keep their state themselves), of kinds it can save (see Saved). Every
		// other field of the copy keeps what its initializer gave it. References to objects of the
		// copied hierarchy go to the copies, and arrays and lists are copied the same way.
		internal static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			for(Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if(!f.IsInitOnly && !f.IsNotSerialized && (Saved(f.FieldType) || IsList(f.FieldType) && Saved(f.FieldType.GetElementType() ?? f.FieldType.GetGenericArguments()[0])))
					{
						f.SetValue(target, Remap(f.GetValue(source), map));
					}
				}
			}
		}

		// Numbers, enums, structs, strings and engine objects; not collections such as ArrayList,
		// Hashtable or Dictionary.
		static bool Saved(Type type)
		{
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
		}

		// A one-dimensional array or a List<T>.
		static bool IsList(Type type)
		{
			return type.IsArray ? type.GetArrayRank() == 1 : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if(!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Array array = value as Array;
			if(array != null && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if(value != null && IsList(value.GetType()))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
