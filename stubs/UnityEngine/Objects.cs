// This project's stand-in for the Unity engine, written from the scripts' calls: not the engine.
// Objects, game objects, components and the built-in components that the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }

		// Copies the game object with its components and children. Public fields are copied, and
		// those that point into the original's hierarchy point to the copy's own part.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only game objects can be copied here, and the rotation argument is ignored. Unity
			// also clones components and applies the rotation.
			GameObject source = (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject copy = Copy (source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Transform || !(pair.Key is Component)) continue;
				// Only public fields are copied. Unity also copies private fields marked
				// SerializeField.
				foreach (FieldInfo field in pair.Key.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
					object value = field.GetValue (pair.Key);
					field.SetValue (pair.Value, value != null && map.TryGetValue (value, out object own) ? own : value);
				}
			}
			return copy;
		}

		static GameObject Copy (GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject (source.name);
			copy.tag = source.tag;
			copy.transform.localScale = source.transform.localScale;
			map [source] = copy;
			map [source.transform] = copy.transform;
			foreach (Component component in source.components) {
				map [component] = copy.Add ((Component)Activator.CreateInstance (component.GetType ()));
			}
			foreach (Transform child in source.transform.children) {
				Transform own = Copy (child.gameObject, map).transform;
				own.SetParent (copy.transform);
				own.localPosition = child.localPosition;
			}
			return copy;
		}

		// Takes the object, its children and their components out of the scene at once.
		public static void Destroy (GameObject gameObject) {
			// Unity destroys at the end of the frame, but this stub destroys immediately.
			if (gameObject == null) return;
			gameObject.destroyed = gameObject.transform.destroyed = true;
			Host.objects.Remove (gameObject);
			foreach (Component component in gameObject.components) component.destroyed = true;
			foreach (Transform child in gameObject.transform.children) Destroy (child.gameObject);
		}

		public static Object FindObjectOfType (Type type) {
			return Host.First (type);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform = new Transform ();
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform.gameObject = this;
			Host.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new() {
			return (T)Add (new T ());
		}

		internal Component Add (Component component) {
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component component in components) {
				if (component is T found) return found;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Host.objects.Find (o => o.tag == tag);
		}

		/// <summary>
		/// A tag that was never defined gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Host.objects.FindAll (o => o.tag == tag).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);

		// A child moves with its parent.
		public Vector3 position {
			// Unlike Unity, this ignores the parent's rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void SetParent (Transform newParent) {
			Vector3 world = position;
			if (parent != null) parent.children.Remove (this);
			parent = newParent;
			if (newParent != null) newParent.children.Add (this);
			position = world;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Runs the coroutine at once up to its first yield; the host's frames move it on.
		public void StartCoroutine (IEnumerator routine) {
			Host.Resume (new Host.Routine { owner = this, body = routine });
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime {
		internal float seconds;
		public WaitForSecondsRealtime (float seconds) { this.seconds = seconds; }
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2 (1f, 1f);
		/// <summary>
		/// Transform scale is not applied to size or offset here, unlike Unity.
		/// </summary>
		public override Bounds bounds { get { return new Bounds (transform.position + (Vector3)offset, size); } }
	}

	public class Material : Object { }

	public class AudioClip : Object { }

	public class SpriteRenderer : Component {
		public Material material;
		public bool enabled = true;
		public int sortingOrder;
	}

	// There is no sound device here: Play logs the clip it plays.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;

		public void Play () {
			Debug.Log ("[sound] " + (clip == null ? "none" : clip.name) + " at pitch " + pitch.ToString ("0.00"));
		}
	}

	public class Animator : Behaviour {
		internal Dictionary<string, bool> values = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) { values [name] = value; }
		public void SetTrigger (string name) { values [name] = true; }
	}

	public class Camera : Behaviour {
		/// <summary>
		/// This returns the first camera, tagged or not. Unity's main needs the MainCamera tag.
		/// </summary>
		public static Camera main { get { return Host.First (typeof (Camera)) as Camera; } }
	}
}
