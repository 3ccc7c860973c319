/*
 * Base for components where only one instance per subclass T is live: the first to wake takes a
 * static slot, and later ones log an error and remove themselves. Subclasses hook into enable and
 * disable through Init and Deinit.
 */
using UnityEngine;

namespace ObdeNix
{
    public abstract class BehaviourSingleton<T> : MonoBehaviour where T : BehaviourSingleton<T>
    {
        /// <summary>
        /// This is a static field of a generic class, so each closed T keeps its own slot.
        /// </summary>
        private static T s_Instance = null;

        private bool m_IsActiveInstance = false;

        public static T instance
        {
            get { return s_Instance; }
        }

        public bool isActiveInstance
        {
            get { return m_IsActiveInstance; }
        }

        protected virtual void Init()
        {
        }

        protected virtual void Deinit()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = (T) this;
                m_IsActiveInstance = true;
            }
            else
            {
                Debug.LogError("Singleton " + typeof(T).Name + " already exists.");
                // Removes only this component, not its GameObject.
                Destroy(this);
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the slot, so destroying a rejected duplicate
            // leaves it intact.
            if (ReferenceEquals(s_Instance, this))
                s_Instance = null;
        }

        protected virtual void OnEnable()
        {
            Init();
        }

        protected virtual void OnDisable()
        {
            Deinit();
        }
    }
}
