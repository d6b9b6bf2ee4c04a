// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, and the calls of the
// scripts' message methods (Awake, Start, Update, SendMessage...) by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		internal override string GetName() { return owner.name; }
		internal override void SetName(string value) { owner.name = value; }

		public string tag { get { return owner.tag; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

		public AudioSource audio { get { return owner.audio; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public Animation animation { get { return owner.animation; } }

		// Leaves its GameObject (a MonoBehaviour that was enabled and active gets OnDisable).
		internal override void DestroyNow()
		{
			if(destroyed)
			{
				return;
			}
			MonoBehaviour b = this as MonoBehaviour;
			if(b != null && b.enabled && owner.activeInHierarchy)
			{
				Messages.Call(b, "OnDisable", null);
			}
			owner.components.Remove(this);
			destroyed = true;
			if(b != null)
			{
				MonoBehaviour.all.Remove(b);
			}
		}

		// A copy of the whole GameObject; the copy's component in the same place is returned.
		internal override Object Copy()
		{
			GameObject copy = (GameObject)owner.Copy();
			return copy.components[owner.components.IndexOf(this)];
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		// A MonoBehaviour on an active object gets OnEnable or OnDisable when this changes.
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if(enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				MonoBehaviour b = this as MonoBehaviour;
				if(b != null && !destroyed && owner.activeInHierarchy)
				{
					Messages.Call(b, value ? "OnEnable" : "OnDisable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Every MonoBehaviour not yet destroyed, in creation order.
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();

		internal bool awoken;
		internal bool started;

		// Its object has come into the active hierarchy: Awake the first time, OnEnable when enabled.
		internal void Wake()
		{
			if(!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake", null);
			}
			if(enabled && !destroyed)
			{
				Messages.Call(this, "OnEnable", null);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	// Finds a script's method by name and calls it. An exception it throws is written to the
	// console and kept in EngineHost.Errors, and the caller goes on, as in the engine.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo method;
			if(found.TryGetValue(key, out method))
			{
				return method;
			}
			for(Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(m.Name == name && m.GetParameters().Length <= 1)
					{
						method = m;
						break;
					}
				}
			}
			found[key] = method;
			return method;
		}

		// False when the behaviour has no such method.
		internal static bool Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo method = Find(target.GetType(), name);
			if(method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch(Exception e)
			{
				EngineHost.Errors.Add(e);
				Console.Error.WriteLine(e);
			}
			return true;
		}
	}
}
