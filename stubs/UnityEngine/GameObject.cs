// Stand-in for the Unity engine: GameObject, a named object in the scene holding a Transform and
// components. Find and the frame see only active objects that are not assets (prefabs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every GameObject not yet destroyed, in creation order.
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;
		bool activeSelfValue = true;
		// A prefab or other asset: never active, so not found and never updated.
		internal bool isAsset;
		internal bool keepOnLoad;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			all.Add(this);
		}

		public Transform transform { get { return ownTransform; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && !isAsset && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		// Behaviours get OnEnable or OnDisable (Awake first, the first time) when the object and
		// its children come into or leave the active hierarchy.
		public void SetActive(bool value)
		{
			if(activeSelfValue == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if(before != activeInHierarchy)
			{
				ActiveChanged(!before);
			}
		}

		internal void ActiveChanged(bool nowActive)
		{
			foreach(Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if(b == null)
				{
					continue;
				}
				if(nowActive)
				{
					b.Wake();
				}
				else if(b.enabled)
				{
					Messages.Call(b, "OnDisable", null);
				}
			}
			foreach(Transform child in ownTransform.children.ToArray())
			{
				if(child.gameObject.activeSelf)
				{
					child.gameObject.ActiveChanged(nowActive);
				}
			}
		}

		// By name, or by a path of names ("A/B"; "/A/B" starts at a root object).
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = (fromRoot ? name.Substring(1) : name).Split('/');
			foreach(GameObject go in all)
			{
				if(go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.transform;
				int i = parts.Length - 2;
				for(; i >= 0; i--)
				{
					t = t.parent;
					if(t == null || t.name != parts[i])
					{
						break;
					}
				}
				if(i < 0 && (!fromRoot || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}

		// Awake and OnEnable run at once when the object is active.
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if(c is MonoBehaviour && activeInHierarchy)
			{
				((MonoBehaviour)c).Wake();
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if(c is MonoBehaviour)
			{
				MonoBehaviour.all.Add((MonoBehaviour)c);
			}
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components)
			{
				if(c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach(Component c in components)
			{
				if(c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		// On this object and its children, depth first, active objects only.
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found)
		{
			if(!activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach(Transform child in ownTransform.children)
			{
				child.gameObject.CollectInChildren(found);
			}
		}

		// Calls the method of that name (any access, no or one parameter) on every MonoBehaviour
		// of the object.
		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach(Component c in components.ToArray())
			{
				if(c is MonoBehaviour && !c.destroyed && Messages.Call((MonoBehaviour)c, methodName, value))
				{
					received = true;
				}
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// OnDisable for what was active, then the object, its components and children are gone.
		internal override void DestroyNow()
		{
			if(destroyed)
			{
				return;
			}
			if(activeInHierarchy)
			{
				ActiveChanged(false);
			}
			if(ownTransform.parent != null)
			{
				ownTransform.parent.children.Remove(ownTransform);
			}
			Remove();
		}

		internal void Remove()
		{
			destroyed = true;
			all.Remove(this);
			foreach(Component c in components)
			{
				c.destroyed = true;
				if(c is MonoBehaviour)
				{
					MonoBehaviour.all.Remove((MonoBehaviour)c);
				}
			}
			foreach(Transform child in ownTransform.children)
			{
				child.gameObject.Remove();
			}
		}

		// The copy is a root object at the original's world pose, named "name(Clone)".
		internal override Object Copy()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(map);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			copy.name = name + "(Clone)";
			copy.transform.localPosition = transform.position;
			copy.transform.localRotation = transform.rotation;
			if(copy.activeInHierarchy)
			{
				copy.ActiveChanged(true);
			}
			return copy;
		}

		GameObject CopyTree(Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.activeSelfValue = activeSelfValue;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach(Component c in components)
			{
				if(c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				if(c is Behaviour)
				{
					((Behaviour)cc).enabledValue = ((Behaviour)c).enabledValue;
				}
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach(Transform child in transform.children)
			{
				GameObject childCopy = child.gameObject.CopyTree(map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}
	}
}
