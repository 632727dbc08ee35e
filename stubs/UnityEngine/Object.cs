// Stand-in for the Unity engine (Unity can't run here): objects, game objects, components and
// transforms, with only the members that the game, play/ and tests call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool m_destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // This is plain reference equality, so a destroyed object does not equal null here.
            // Unity's Equals treats a destroyed object as equal to null, as the == operator above
            // does.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Only the name is returned, while Unity's ToString also appends the type in brackets.
            return name;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Copy(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Copy(original, position, rotation);
        }

        /// <summary>Carried out at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.s_toDestroy.Add(obj);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.s_objects)
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.m_components.FindAll(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_inScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            m_inScene = true;
            Engine.s_objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, and no OnEnable or OnDisable message is sent, unlike Unity.
            m_active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.m_gameObject = this;
            m_components.Add(component);
            if (Engine.Running && m_inScene)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)m_components.Find(c => c is T);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return m_components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }

        /// <summary>An active object of the running scene with that name, templates left out.</summary>
        public static GameObject Find(string name)
        {
            // The name is compared whole, so a '/' is not read as a hierarchy path as it is in
            // Unity.
            return Engine.s_objects.Find(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return m_gameObject.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
    }

    /// <summary>
    /// Position, scale and rotation. A child stores its offset from its parent, scaled by the
    /// parent's scale, so it follows the parent; rotation is not inherited.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        internal Vector3 m_localPosition;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(localScale, m_parent.lossyScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set
            {
                if (m_parent == null)
                {
                    m_localPosition = value;
                    return;
                }
                Vector3 s = m_parent.lossyScale, d = value - m_parent.position;
                m_localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null)
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (value != null)
                {
                    value.m_children.Add(this);
                }
                position = world;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }
    }
}
