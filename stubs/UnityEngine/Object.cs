// Stand-in for the Unity engine, written for this project: objects, game objects and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID = 0;

        private readonly int m_InstanceID = --s_NextInstanceID;
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        /// <summary>
        /// Clones a game object with its children and components.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return EngineLoop.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineLoop.Clone(original, root =>
            {
                root.localPosition = position;
                root.localRotation = rotation;
            });
        }

        /// <summary>
        /// Takes effect at the end of the frame; the engine refuses it in edit mode.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (Application.isPlaying == false)
            {
                Debug.LogError("Destroy may not be called from edit mode! Use DestroyImmediate instead.");
                return;
            }
            EngineLoop.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
                obj.DestroyNow();
        }

        /// <summary>
        /// The stand-in never loads another scene, so every object already lasts.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Unity accepts only layers 0 to 31 and reports an error for any other value; this stub
        /// stores any int without a check.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        internal bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
                return;

            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(transform, subtree);
            List<bool> wasActive = subtree.ConvertAll(o => o.activeInHierarchy);
            m_ActiveSelf = value;
            for (int i = 0; i < subtree.Count; ++i)
            {
                if (subtree[i].activeInHierarchy != wasActive[i])
                {
                    foreach (Component component in subtree[i].m_Components.ToArray())
                    {
                        if (value)
                            EngineLoop.Activate(component);
                        else
                            EngineLoop.Deactivate(component);
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            }

            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (activeInHierarchy)
                EngineLoop.Activate(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component))
                    return component;
            }
            return null;
        }

        /// <summary>
        /// This object's and its active children's components, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(transform, subtree);
            List<T> found = new List<T>();
            foreach (GameObject obj in subtree)
            {
                if (obj.activeInHierarchy)
                {
                    foreach (Component component in obj.m_Components)
                    {
                        if (component is T match)
                            found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }

        internal static void CollectSubtree(Transform root, List<GameObject> into)
        {
            into.Add(root.gameObject);
            for (int i = 0; i < root.childCount; ++i)
                CollectSubtree(root.GetChild(i), into);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;

            for (int i = transform.childCount - 1; i >= 0; --i)
                transform.GetChild(i).gameObject.DestroyNow();

            bool active = activeInHierarchy;
            foreach (Component component in m_Components.ToArray())
            {
                if (active)
                    EngineLoop.Deactivate(component);
            }
            foreach (Component component in m_Components.ToArray())
            {
                EngineLoop.SendDestroy(component);
                component.m_Destroyed = true;
            }

            transform.parent = null;
            EngineLoop.s_Objects.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        /// <summary>
        /// Unity refuses to destroy a Transform on its own and logs an error; this stub has no such
        /// check, so a Transform would be removed from its object like any other component.
        /// </summary>
        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;

            if (m_GameObject.activeInHierarchy)
                EngineLoop.Deactivate(this);
            EngineLoop.SendDestroy(this);
            m_GameObject.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        internal bool m_Awoken;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                    return;
                bool wasLive = m_Awoken && m_GameObject.activeInHierarchy;
                if (wasLive && value == false)
                    EngineLoop.Send(this, "OnDisable");
                m_Enabled = value;
                if (wasLive && value)
                    EngineLoop.Send(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity's CreateInstance also calls the new object's Awake and OnEnable; this stub only
        /// runs the constructor and sends no messages.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class Transform : Component
    {
        private Transform m_Parent;
        private readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        /// <summary>
        /// Setting the parent keeps the local position, rotation and scale as they are.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
            // Unity's parent setter instead keeps the world position, rotation and scale, and
            // recomputes the local values to do so.
            set
            {
                if ((object)m_Parent != null)
                    m_Parent.m_Children.Remove(this);
                m_Parent = value;
                if ((object)m_Parent != null)
                    m_Parent.m_Children.Add(this);
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// The world rotation: the parents' rotations applied over the local one.
        /// </summary>
        public Quaternion rotation
        {
            get
            {
                if (m_Parent == null)
                    return localRotation;
                Quaternion a = m_Parent.rotation;
                Quaternion b = localRotation;
                return new Quaternion(
                    a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                    a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                    a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                    a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
            }
        }
    }
}
