// This project's stand-in for the Unity engine, written from the scripts' calls: not the engine.
// Host is not Unity's API: it is the engine's frame loop, which the start (example/) and the
// tests drive, one step at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public bool realtime;
			public double until;
			public int frame;
		}

		// The live game objects of the scene; prefabs and destroyed objects are not in it.
		internal static List<GameObject> objects = new List<GameObject> ();
		static List<Routine> routines = new List<Routine> ();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();
		static double scaledTime, realTime;
		static int frame;

		// Empties the scene and sets time back.
		public static void Reset () {
			foreach (GameObject gameObject in objects.ToArray ()) Object.Destroy (gameObject);
			routines.Clear ();
			touching.Clear ();
			scaledTime = realTime = Time.time = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			frame = 0;
		}

		// Keeps a built object and its children out of the scene, as a prefab: Instantiate makes
		// live copies of it.
		public static void Prefab (GameObject gameObject) {
			objects.Remove (gameObject);
			foreach (Transform child in gameObject.transform.children) Prefab (child.gameObject);
		}

		// One frame of dt seconds: Awake, then Start, on the behaviours added since the last step,
		// Update on the live enabled ones, the coroutines, then the triggers that begin to touch.
		public static void Step (float dt) {
			frame++;
			realTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			scaledTime += Time.deltaTime;
			Time.time = (float)scaledTime;

			List<MonoBehaviour> behaviours = Components<MonoBehaviour> ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour && !behaviour.awoken) { behaviour.awoken = true; Send (behaviour, "Awake"); }
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour && !behaviour.started) { behaviour.started = true; Send (behaviour, "Start"); }
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour && behaviour.enabled) Send (behaviour, "Update");
			}

			List<Routine> waiting = routines;
			routines = new List<Routine> ();
			foreach (Routine routine in waiting) {
				if (frame > routine.frame && (routine.realtime ? realTime : scaledTime) >= routine.until) Resume (routine);
				else routines.Add (routine);
			}

			Triggers ();
		}

		// Moves a coroutine to its next yield, unless its object is gone.
		internal static void Resume (Routine routine) {
			if (!routine.owner || !routine.body.MoveNext ()) return;
			object wait = routine.body.Current;
			routine.frame = frame;
			routine.realtime = wait is WaitForSecondsRealtime;
			routine.until = wait is WaitForSeconds scaled ? scaledTime + scaled.seconds
				: wait is WaitForSecondsRealtime real ? realTime + real.seconds : 0;
			routines.Add (routine);
		}

		static void Triggers () {
			List<Collider2D> colliders = Components<Collider2D> ();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)> ();
			List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)> ();
			for (int i = 0; i < colliders.Count; i++) {
				Collider2D trigger = colliders [i];
				if (!trigger.isTrigger) continue;
				for (int j = 0; j < colliders.Count; j++) {
					Collider2D other = colliders [j];
					if (other.gameObject == trigger.gameObject || (other.isTrigger && j < i)
						|| !trigger.bounds.Intersects (other.bounds)) continue;
					now.Add ((trigger, other));
					if (!touching.Contains ((trigger, other))) entered.Add ((trigger, other));
				}
			}
			touching = now;
			foreach ((Collider2D trigger, Collider2D other) in entered) {
				SendAll (trigger, other);
				SendAll (other, trigger);
			}
		}

		static void SendAll (Collider2D to, Collider2D other) {
			if (!to || !other) return;
			foreach (Component component in to.gameObject.components.ToArray ()) {
				if (component is MonoBehaviour behaviour && behaviour) Send (behaviour, "OnTriggerEnter2D", other);
			}
		}

		// A message is found by name on the most derived class, public or not, as Unity finds it.
		static void Send (MonoBehaviour behaviour, string message, params object[] args) {
			(Type, string) key = (behaviour.GetType (), message);
			if (!messages.TryGetValue (key, out MethodInfo method)) {
				messages [key] = method = key.Item1.GetMethod (message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			}
			if (method != null) method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// The components of that type in the scene now.
		static List<T> Components<T> () where T : Component {
			List<T> found = new List<T> ();
			foreach (GameObject gameObject in objects) {
				foreach (Component component in gameObject.components) {
					if (component is T match) found.Add (match);
				}
			}
			return found;
		}

		internal static Component First (Type type) {
			foreach (GameObject gameObject in objects) {
				foreach (Component component in gameObject.components) {
					if (type.IsInstanceOfType (component)) return component;
				}
			}
			return null;
		}
	}
}
