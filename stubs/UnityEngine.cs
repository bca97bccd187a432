// Stand-in for the Unity engine: objects, components and transforms as the mod uses them, with no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private bool m_destroyed;

		public string name { get; set; }

		/// <summary>
		/// A GameObject goes with its components and its children; each component's OnDestroy is called.
		/// </summary>
		public static void Destroy(Object obj)
		{
			// Unity defers `Destroy` until the end of the frame. This stub destroys at once,
			// children first, then components, each `OnDestroy` called right away.
			if (obj is GameObject gameObject)
			{
				gameObject.transform.SetParent(null, false);
				foreach (var child in gameObject.transform.m_children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (var component in gameObject.m_components)
				{
					Destroy(component);
				}
			}
			Call(obj, "OnDestroy");
			obj.m_destroyed = true;
		}

		internal static void Call(Object obj, string message)
		{
			obj.GetType().GetMethod(message, AnyInstance)?.Invoke(obj, null);
		}

		/// <summary>
		/// As in the engine, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || ((a is null || a.m_destroyed) && (b is null || b.m_destroyed));
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		/// <summary>
		/// A RectTransform in the list takes the place of the default Transform.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			if (!components.Contains(typeof(RectTransform)))
			{
				Add(typeof(Transform));
			}
			foreach (var type in components)
			{
				Add(type);
			}
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Add(typeof(T));
		}

		public void SetActive(bool value)
		{
			// Unity would also run `OnEnable` or `OnDisable` on the object's behaviours; this stub
			// only sets the flag.
			activeSelf = value;
		}

		private Component Add(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			component.name = name;
			m_components.Add(component);
			if (component is Transform t)
			{
				transform = t;
			}
			Call(component, "Awake");
			return component;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();

		public Transform parent { get; private set; }
		public Quaternion localRotation { get; set; }
		public int childCount => m_children.Count;

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			// The `worldPositionStays` argument is ignored here, since the stub keeps no
			// positions.
			parent?.m_children.Remove(this);
			parent = newParent;
			parent?.m_children.Add(this);
		}

		public void SetAsLastSibling()
		{
			SetParent(parent, false);
		}

		/// <summary>
		/// The first child with this name, or null.
		/// </summary>
		public Transform Find(string childName)
		{
			// Unity's `Find` also follows '/'-separated paths to deeper children; this stub
			// matches only a direct child's exact name.
			return m_children.Find(child => child.gameObject.name == childName);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector2 pivot;
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		/// <summary>
		/// Rotates about z, then x, then y, by angles in degrees.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double half = Math.PI / 360;
			double sx = Math.Sin(x * half), cx = Math.Cos(x * half);
			double sy = Math.Sin(y * half), cy = Math.Cos(y * half);
			double sz = Math.Sin(z * half), cz = Math.Cos(z * half);
			return new Quaternion
			{
				x = (float)(cy * sx * cz + sy * cx * sz),
				y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz),
				w = (float)(cy * cx * cz + sy * sx * sz),
			};
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Seconds since the game started; the host advances it.
		/// </summary>
		public static float time;
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = new Color(1f, 1f, 1f);
		public bool raycastTarget = true;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor;
		public Vector2 effectDistance;
	}
}
