// Stand-in for the Unity engine: objects, components and transforms, only the members the project calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Copies the original's GameObject and its components; fields that pointed at the original's
		/// own GameObject or components point at the copy's, as the engine does for a prefab.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
		{
			var source = original.gameObject;
			var copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
			copy.transform.localScale = source.transform.localScale;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { source, copy }, { source.transform, copy.transform } };
			foreach (var c in source.components.Skip(1))
			{
				var clone = (Component)c.MemberwiseClone();
				copy.components.Add(clone);
				map.Add(c, clone);
			}
			foreach (var clone in copy.components.Skip(1))
			{
				for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = field.GetValue(clone);
						var array = value as System.Array;
						if (array != null)
						{
							array = (System.Array)array.Clone();
							for (int i = 0; i < array.Length; i++)
							{
								array.SetValue(Remap(map, array.GetValue(i)), i);
							}
							value = array;
						}
						field.SetValue(clone, Remap(map, value));
					}
				}
			}
			copy.transform.position = position;
			copy.active = source.active;
			foreach (var clone in copy.components.Skip(1))
			{
				Engine.Started(clone);
			}
			return (T)map[original];
		}

		static object Remap(Dictionary<object, object> map, object value)
		{
			object mapped;
			return value != null && map.TryGetValue(value, out mapped) ? mapped : value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.Start(routine);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			Engine.Started(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			active = value;
			foreach (var c in components.ToArray())
			{
				Engine.Send(c, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	/// <summary>Position and scale, no rotation; a negative scale flips what lies under it.</summary>
	public sealed class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get; private set; }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			var world = position;
			parent = newParent;
			if (worldPositionStays)
			{
				position = world;
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			var local = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z) + localPosition;
			return parent == null ? local : parent.TransformPoint(local);
		}

		Vector3 InverseTransformPoint(Vector3 point)
		{
			var local = (parent == null ? point : parent.InverseTransformPoint(point)) - localPosition;
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool enabled = true;
	}

	public class Material : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
