// Stand-in for the Unity engine's player loop: the host steps frames through EngineLoop.Step, which calls the
// scripts' Start, Update, coroutines, LateUpdate and the Destroy queue by reflection, as Unity does, private
// methods included; Awake, OnEnable, OnDisable and OnDestroy are called as objects are made, (de)activated and destroyed;
// actions queued by the SDK stand-ins (EngineLoop.Later) run at the start of the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static int suspended;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Action> later = new List<Action>();

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        /// <summary>Steps one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);

            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (Invocation invocation in invocations.Where(i => i.due <= Time.time).ToArray())
            {
                invocations.Remove(invocation);
                if (invocation.target)
                {
                    CallMessage(invocation.target, invocation.method, null);
                }
            }

            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started).ToList())
            {
                if (behaviour.enabledCalled && !behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(behaviour, routine);
                    }
                }
            }

            foreach (MonoBehaviour behaviour in Running().Where(b => b.started).ToList())
            {
                if (behaviour.enabledCalled)
                {
                    Call(behaviour, "Update");
                }
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.frame != Time.frameCount && coroutine.Ready())
                {
                    coroutine.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (MonoBehaviour behaviour in Running().Where(b => b.started).ToList())
            {
                if (behaviour.enabledCalled)
                {
                    Call(behaviour, "LateUpdate");
                }
            }

            foreach (KeyValuePair<Object, float> entry in destroyQueue.Where(e => e.Value <= Time.time).ToArray())
            {
                destroyQueue.Remove(entry);
                if (entry.Key)
                {
                    entry.Key.DestroyNow();
                }
            }

            Input.EndFrame();
        }

        /// <summary>Steps frames of the given length until the given number of seconds of game time has passed.</summary>
        public static void Run(float seconds, float deltaTime)
        {
            for (float passed = 0f; passed < seconds; passed += deltaTime)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Destroys every object of the scene and resets the clock, as loading a new scene in a new player does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.Where(g => g.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            gameObjects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            later.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            AudioListener.Reset();
            Resources.Reset();
            Prime31.AdMob.Reset();
            global::Vungle.Reset();
            global::AdColony.Reset();
            global::GoogleAnalytics.Reset();
            global::Adjust.Reset();
            global::StoreBilling.Reset();
            UnityEngine.iOS.NotificationServices.Reset();
        }

        /// <summary>Queues an action to run at the start of the next frame (as an SDK answers a call asynchronously).</summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        /// <summary>Sends a message (such as OnApplicationPause or OnApplicationQuit) to every running script.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour behaviour in Running().ToList())
            {
                CallMessage(behaviour, message, value);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return gameObjects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.enabledCalled);
        }

        #region Lifecycle

        internal static void Refresh(GameObject go)
        {
            if (suspended > 0)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                Refresh(component);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (suspended > 0 || behaviour == null)
            {
                return;
            }
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
                active = behaviour.gameObject != null && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed;
            }
            bool enable = active && behaviour.enabledFlag;
            if (enable && !behaviour.enabledCalled)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
            else if (!enable && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(behaviour);
            }
        }

        internal static void Shutdown(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            if (behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
            if (behaviour.awoken)
            {
                Call(behaviour, "OnDestroy");
            }
            StopCoroutines(behaviour);
            CancelInvokes(behaviour);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        #endregion

        #region Messages

        static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameters;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                }
                methods[key] = method;
            }
            return method;
        }

        static object Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = Find(behaviour.GetType(), name, 0);
            return method == null ? null : Invoke(behaviour, method, null);
        }

        internal static bool CallMessage(MonoBehaviour behaviour, string name, object value)
        {
            MethodInfo method = Find(behaviour.GetType(), name, 1) ?? Find(behaviour.GetType(), name, 0);
            if (method == null)
            {
                return false;
            }
            object result = Invoke(behaviour, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            if (result is IEnumerator && behaviour.gameObject.activeInHierarchy)
            {
                StartCoroutine(behaviour, (IEnumerator)result);
            }
            return true;
        }

        static object Invoke(MonoBehaviour behaviour, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, behaviour);
                return null;
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            invocations.Add(new Invocation { target = target, method = method, due = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            invocations.RemoveAll(i => i.target == (object)target);
        }

        #endregion
    }
}
