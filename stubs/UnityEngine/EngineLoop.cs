// Stand-in for the Unity engine, written for this project: play mode, start-up methods, messages and frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The part of the engine that runs the scene: the start and the tests drive it.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Every game object in the scene, children included, in the order they were made.
        /// </summary>
        public static GameObject[] sceneObjects
        {
            get { return s_Objects.ToArray(); }
        }

        /// <summary>
        /// Starts play mode on an empty scene and runs each [RuntimeInitializeOnLoadMethod]
        /// method of the loaded assemblies, the BeforeSceneLoad ones first.
        /// </summary>
        public static void EnterPlayMode()
        {
            ClearScene();
            Application.isPlaying = true;
            Time.timeSinceLevelLoad = 0f;
            Time.deltaTime = 0f;

            List<MethodInfo> methods = new List<MethodInfo>();
            foreach (Assembly assembly in ScriptAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            methods.Add(method);
                    }
                }
            }
            foreach (MethodInfo method in methods.OrderBy(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
                method.Invoke(null, null);
        }

        /// <summary>
        /// Leaves play mode: the scene's objects are destroyed and the engine is in edit mode.
        /// </summary>
        public static void ExitPlayMode()
        {
            ClearScene();
            Application.isPlaying = false;
        }

        /// <summary>
        /// Advances Time by deltaTime, then runs Start, Update, LateUpdate, each camera's
        /// OnPreRender and OnGUI, and the deferred Destroy calls.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.timeSinceLevelLoad += deltaTime;

            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.m_Started == false && IsLive(behaviour))
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            SendToStarted("LateUpdate");
            foreach (Camera camera in s_Objects.SelectMany(o => o.m_Components).OfType<Camera>().ToArray())
            {
                if (camera.enabled && camera.gameObject.activeInHierarchy)
                {
                    foreach (Behaviour behaviour in camera.gameObject.m_Components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (IsLive(behaviour))
                            Send(behaviour, "OnPreRender");
                    }
                }
            }
            // OnGUI is sent once per frame here, while Unity calls it at least twice per frame,
            // for layout and for repaint.
            SendToStarted("OnGUI");

            // Deferred destroys run here, after OnPreRender and OnGUI. Unity carries them out
            // after the Update loop and before rendering.
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in pending)
                    Object.DestroyImmediate(obj);
            }
        }

        private static void ClearScene()
        {
            foreach (GameObject obj in s_Objects.ToArray())
            {
                if ((object)obj.transform.parent == null)
                    obj.DestroyNow();
            }
            s_PendingDestroy.Clear();
        }

        private static IEnumerable<Assembly> ScriptAssemblies()
        {
            List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly assembly in assemblies.ToArray())
            {
                if (UsesEngine(assembly) == false)
                    continue;
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    Assembly loaded = Assembly.Load(reference);
                    if (assemblies.Contains(loaded) == false)
                        assemblies.Add(loaded);
                }
            }
            return assemblies.Where(UsesEngine);
        }

        private static bool UsesEngine(Assembly assembly)
        {
            return assembly.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine");
        }

        private static IEnumerable<Behaviour> LiveBehaviours()
        {
            return s_Objects.SelectMany(o => o.m_Components).OfType<MonoBehaviour>().ToArray();
        }

        private static void SendToStarted(string message)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.m_Started && IsLive(behaviour))
                    Send(behaviour, message);
            }
        }

        private static bool IsLive(Behaviour behaviour)
        {
            return behaviour.m_Destroyed == false && behaviour.m_Awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Scripts get messages in play mode; in edit mode only those marked [ExecuteInEditMode].
        /// </summary>
        private static bool Runs(Component component)
        {
            return component is MonoBehaviour && (Application.isPlaying || component.GetType().IsDefined(typeof(ExecuteInEditMode), true));
        }

        /// <summary>
        /// Calls a message by name, private and inherited ones too; an exception it throws is
        /// logged and the frame goes on.
        /// </summary>
        internal static void Send(Component component, string message)
        {
            if (Runs(component) == false)
                return;

            Type type = component.GetType();
            MethodInfo method;
            if (s_Messages.TryGetValue((type, message), out method) == false)
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Messages[(type, message)] = method;
            }

            try
            {
                if (method != null)
                    method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Awake once, then OnEnable, as the component's object becomes active.
        /// </summary>
        internal static void Activate(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour == null || Runs(behaviour) == false)
                return;
            if (behaviour.m_Awoken == false)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.m_Destroyed == false)
                Send(behaviour, "OnEnable");
        }

        internal static void Deactivate(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_Awoken && behaviour.enabled)
                Send(behaviour, "OnDisable");
        }

        internal static void SendDestroy(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_Awoken)
                Send(behaviour, "OnDestroy");
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && s_PendingDestroy.Contains(obj) == false)
                s_PendingDestroy.Add(obj);
        }

        internal static Object Clone(Object original, Action<Transform> place)
        {
            // Only a GameObject can be cloned here, while Unity's Instantiate also takes a
            // component and returns its copy.
            GameObject source = (GameObject)original;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, copies);
            copy.name = source.name + "(Clone)";
            if (place != null)
                place(copy.transform);

            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && pair.Key is Transform == false)
                {
                    foreach (FieldInfo field in SerializedFields(pair.Key.GetType()))
                    {
                        object value = field.GetValue(pair.Key);
                        Object reference = value as Object;
                        Object mapped;
                        if ((object)reference != null && copies.TryGetValue(reference, out mapped))
                            value = mapped;
                        // Values that are not engine objects are assigned as they are, so a list,
                        // array or serializable class instance ends up shared by the original and
                        // the copy. Unity serializes such values and gives the copy its own.
                        field.SetValue(pair.Value, value);
                    }
                }
            }

            List<GameObject> subtree = new List<GameObject>();
            GameObject.CollectSubtree(copy.transform, subtree);
            foreach (GameObject obj in subtree)
            {
                if (obj.activeInHierarchy)
                {
                    foreach (Component component in obj.m_Components.ToArray())
                        Activate(component);
                }
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.m_Components)
            {
                if (component is Transform)
                    continue;
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.m_GameObject = copy;
                copy.m_Components.Add(clone);
                copies[component] = clone;
            }

            for (int i = 0; i < source.transform.childCount; ++i)
                CloneTree(source.transform.GetChild(i).gameObject, copies).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// The engine's field rule: public fields and [SerializeField] private ones, not
        /// [NonSerialized], static or readonly ones.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) == false && field.IsInitOnly == false && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                        yield return field;
                }
            }
        }
    }
}
