// Stand-in for UnityEngine's object model: Object (with Unity's null rules), Component, Behaviour,
// MonoBehaviour (Invoke timers), ScriptableObject and GameObject (components, tags, active state,
// SendMessage, Find). Not Unity's code: a plain model that lets the game's scripts run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID () { return instanceId; }

		static bool IsNull (Object o) { return (object)o == null || o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			if (IsNull (a) || IsNull (b)) return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode () { return instanceId; }

		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj)) return;
			Engine.pendingDestroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		public static Object Instantiate (Object original) { return Engine.Instantiate (original, null, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate (original, position, rotation);
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }
		public T[] GetComponents<T> () { return owner.GetComponents<T> (); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }
		public bool CompareTag (string tag) { return owner.CompareTag (tag); }

		public void SendMessage (string methodName) { owner.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }
		public void SendMessage (string methodName, SendMessageOptions options) { owner.SendMessage (methodName, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { owner.SendMessage (methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!(this is MonoBehaviour mb) || owner == null || !owner.activeInHierarchy) return;
				if (value) Engine.Activate (mb);
				else Engine.Call (mb, "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke (string methodName, float time) { Engine.AddInvoke (this, methodName, time, -1f); }

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke (this, methodName, time, repeatRate);
		}

		public void CancelInvoke () { Engine.invokes.RemoveAll (i => i.target == this); }

		public void CancelInvoke (string methodName)
		{
			Engine.invokes.RemoveAll (i => i.target == this && i.method == methodName);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		Transform ownTransform;

		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when a tag not defined
		/// in the project is set; FindWithTag in Unity also throws for an undefined tag, but here
		/// it just finds nothing.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) : this (name, new Type[0]) { }

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			ownTransform = components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			Attach (ownTransform);
			Engine.objects.Add (this);
			foreach (Type type in components)
				if (type != typeof (RectTransform) && type != typeof (Transform)) AddComponent (type);
		}

		// Used by Instantiate: an empty object whose components are copied in afterwards.
		internal GameObject () { }

		internal void Attach (Component component)
		{
			component.owner = this;
			components.Add (component);
			if (component is Transform t) ownTransform = t;
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			Engine.ChangeActive (this, () => activeSelfValue = value);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type, true);
			Attach (component);
			if (component is MonoBehaviour mb && activeInHierarchy) Engine.Activate (mb);
			return component;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default (T);
		}

		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }

		public T[] GetComponentsInChildren<T> ()
		{
			List<T> found = new List<T> ();
			CollectInChildren (found);
			return found.ToArray ();
		}

		void CollectInChildren<T> (List<T> found)
		{
			if (!activeInHierarchy) return;
			found.AddRange (components.OfType<T> ());
			foreach (Transform child in ownTransform.children) child.gameObject.CollectInChildren (found);
		}

		public bool CompareTag (string tag) { return this.tag == tag; }

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour> ().ToList ())
					received |= Engine.Call (mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only an exact match on the whole name is found: a name containing slashes is not
		/// followed as a path down the hierarchy, as Unity's Find does.
		/// </summary>
		public static GameObject Find (string name) { return Engine.Live ().FirstOrDefault (g => g.name == name); }

		public static GameObject FindWithTag (string tag) { return Engine.Live ().FirstOrDefault (g => g.tag == tag); }

		public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag (tag); }
	}
}
