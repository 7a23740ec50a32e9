// Stand-in for the Unity player's main loop, Time, Instantiate and Destroy. Stand-in-only calls
// for the host's part and the tests: Engine.Frame() runs one frame (Start for scripts not yet
// started, FixedUpdate with the rigidbody step, Update, OnGUI, due Invoke/InvokeRepeating calls,
// pending destroys, then Time.time grows by Time.deltaTime); Engine.Frames(n) runs n of them;
// Engine.Reset() clears the scene, the invokes, the time, the input and the saved values in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Frames advance only through explicit Engine.Frame calls, with a fixed step. Time.deltaTime
	/// is a settable constant (0.02 by default) and Time.time grows by it after each frame, unlike
	/// Unity, where deltaTime is read-only and measured from real frame time. FixedUpdate runs
	/// exactly once per frame, where Unity may run it zero or several times.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Here fixedDeltaTime always equals deltaTime and cannot be set, unlike Unity, where it is
		/// a separate, settable fixed step.
		/// </summary>
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float time { get; internal set; }
		internal static int frameCount;
	}

	public static class Engine
	{
		internal class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry> ();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>> ();
		static Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo> ();
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Reset ()
		{
			objects.Clear ();
			invokes.Clear ();
			pendingDestroys.Clear ();
			Time.time = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0.02f;
			Input.Reset ();
			Screen.Reset ();
			QualitySettings.Reset ();
			Application.Reset ();
			PlayerPrefs.Reset ();
			ChartboostSDK.Chartboost.Reset ();
			AndroidPurchases.Reset ();
		}

		public static void Frames (int count)
		{
			for (int i = 0; i < count; i++) Frame ();
		}

		public static void Frame ()
		{
			StartPending ();
			Dispatch ("FixedUpdate");
			// This is the stub's only physics step: each non-kinematic body moves by its velocity
			// times the step, with no gravity, forces, drag or collision, unlike Unity's physics
			// engine.
			foreach (Rigidbody body in Live ().SelectMany (g => g.GetComponents<Rigidbody> ()).ToList ())
				if (!body.isKinematic) body.transform.position += body.velocity * Time.fixedDeltaTime;
			Dispatch ("Update");
			Dispatch ("OnGUI");
			foreach (InvokeEntry entry in invokes.Where (i => i.due <= Time.time + 1e-4f).ToList ()) {
				if (!invokes.Contains (entry)) continue;
				if (entry.rate > 0) entry.due += entry.rate;
				else invokes.Remove (entry);
				if (entry.target) Call (entry.target, entry.method);
				else invokes.Remove (entry);
			}
			foreach (KeyValuePair<Object, float> pending in pendingDestroys.Where (p => p.Value <= Time.time + 1e-4f).ToList ()) {
				pendingDestroys.Remove (pending);
				DestroyNow (pending.Key);
			}
			Input.EndFrame ();
			Time.frameCount++;
			Time.time += Time.deltaTime;
		}

		internal static IEnumerable<GameObject> Live () { return objects.Where (g => g.activeInHierarchy).ToList (); }

		static IEnumerable<MonoBehaviour> LiveScripts ()
		{
			return Live ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (m => m.enabled).ToList ();
		}

		static void StartPending ()
		{
			foreach (MonoBehaviour mb in LiveScripts ()) StartOnce (mb);
		}

		static void StartOnce (MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			Call (mb, "Start");
		}

		static void Dispatch (string message)
		{
			foreach (MonoBehaviour mb in LiveScripts ()) {
				if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				StartOnce (mb);
				Call (mb, message);
			}
		}

		internal static void AddInvoke (MonoBehaviour target, string method, float time, float rate)
		{
			invokes.Add (new InvokeEntry { target = target, method = method, due = Time.time + time, rate = rate });
		}

		static MethodInfo Find (Type type, string name)
		{
			if (methodCache.TryGetValue ((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods (AnyInstance | BindingFlags.DeclaredOnly)
					.Where (m => m.Name == name && m.GetParameters ().Length <= 1)
					.OrderByDescending (m => m.GetParameters ().Length).FirstOrDefault ();
			return methodCache[(type, name)] = found;
		}

		// Calls a message on one script; a method with no parameter is called without the value.
		// An exception is logged and the frame goes on, as in the player.
		internal static bool Call (Component target, string name, object value = null)
		{
			MethodInfo method = Find (target.GetType (), name);
			if (method == null) return false;
			try {
				method.Invoke (target, method.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException);
			}
			return true;
		}

		internal static void Activate (MonoBehaviour mb)
		{
			if (!mb.awoken) {
				mb.awoken = true;
				Call (mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy) Call (mb, "OnEnable");
		}

		static List<GameObject> Hierarchy (GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			foreach (Transform child in root.transform.children) all.AddRange (Hierarchy (child.gameObject));
			return all;
		}

		// Runs a change that may alter activeInHierarchy below an object, then sends Awake/OnEnable or
		// OnDisable to the scripts whose object changed.
		internal static void ChangeActive (GameObject root, Action change)
		{
			List<GameObject> all = Hierarchy (root);
			bool[] before = all.Select (g => g.activeInHierarchy).ToArray ();
			change ();
			for (int i = 0; i < all.Count; i++) {
				if (all[i].activeInHierarchy == before[i]) continue;
				foreach (MonoBehaviour mb in all[i].components.OfType<MonoBehaviour> ().ToList ()) {
					if (before[i]) {
						if (mb.enabled) Call (mb, "OnDisable");
					} else Activate (mb);
				}
			}
		}

		static void DestroyNow (Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) {
				List<GameObject> all = Hierarchy (go);
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour> ().ToList ()) {
						if (g.activeInHierarchy && mb.enabled) Call (mb, "OnDisable");
						if (mb.awoken) Call (mb, "OnDestroy");
					}
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
				foreach (GameObject g in all) {
					g.destroyed = true;
					g.components.ForEach (c => c.destroyed = true);
					objects.Remove (g);
				}
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					if (c.gameObject.activeInHierarchy && mb.enabled) Call (mb, "OnDisable");
					if (mb.awoken) Call (mb, "OnDestroy");
				}
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			} else obj.destroyed = true;
		}

		// Copies the whole hierarchy with every component; references into the copied hierarchy,
		// also inside arrays and lists, point at the copies.
		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
			List<GameObject> all = Hierarchy (source);
			Dictionary<Object, Object> map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			foreach (GameObject g in all) {
				GameObject copy = new GameObject { name = g.name, tag = g.tag, layer = g.layer };
				copy.activeSelfValue = g.activeSelfValue;
				map[g] = copy;
				foreach (Component c in g.components) map[c] = (Object)Activator.CreateInstance (c.GetType (), true);
			}
			foreach (GameObject g in all) {
				GameObject copy = (GameObject)map[g];
				foreach (Component c in g.components) {
					Component cc = (Component)map[c];
					CopyFields (c, cc, map);
					copy.Attach (cc);
				}
				objects.Add (copy);
			}
			GameObject root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			Transform rt = root.transform;
			rt.Detach ();
			rt.localPosition = position ?? source.transform.position;
			rt.localRotation = rotation ?? source.transform.rotation;
			rt.localScale = source.transform.lossyScale;
			foreach (GameObject g in Hierarchy (root))
				if (g.activeInHierarchy)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour> ().ToList ()) Activate (mb);
			return original is Component ? map[original] : root;
		}

		static void CopyFields (object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != typeof (Object); t = t.BaseType) {
				bool engineType = t.Assembly == typeof (Engine).Assembly;
				foreach (FieldInfo f in t.GetFields (AnyInstance | BindingFlags.DeclaredOnly)) {
					if (t == typeof (Component) || t == typeof (MonoBehaviour)) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField> () == null) continue;
					if (f.IsInitOnly) continue;
					f.SetValue (to, Remap (f.GetValue (from), map));
				}
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue (o, out Object mapped) ? mapped : o;
			if (value is Array array) {
				Array copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++) copy.SetValue (Remap (copy.GetValue (i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType && value.GetType ().GetGenericTypeDefinition () == typeof (List<>)) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (Remap (item, map));
				return copy;
			}
			return value;
		}
	}
}
