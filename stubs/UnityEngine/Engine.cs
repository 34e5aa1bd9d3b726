// Stand-in for the Unity engine's player loop, which can't be had here: it sends the scripts their
// messages, runs coroutines, Invoke timers, delayed destroys, physics and scene loads on virtual
// time. Its public members are the host's side: scenes, templates (prefabs), frames and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private class Timer
        {
            public Object owner;
            public double due;
            public string name;
            public Action action;
        }

        private class Context : SynchronizationContext
        {
            public readonly Queue<(SendOrPostCallback, object)> posts = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                posts.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }

        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Context context = new Context();
        private static List<GameObject> objects = new List<GameObject>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Timer> timers = new List<Timer>();
        private static List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static int quiet;
        private static int pendingScene = -1;

        internal static int frame;
        internal static double time;
        internal static double fixedTime;
        internal static bool inFixedStep;

        /// <summary>
        /// Adds a scene to the build; its index is the order of adding. The builder makes the
        /// scene's objects as the editor would; their Awake runs once it returns.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        /// <summary>
        /// Marks an object made by the host as an asset: it gets no messages, is not found, and is
        /// only cloned.
        /// </summary>
        public static GameObject Template(GameObject gameObject)
        {
            gameObject.template = true;
            return gameObject;
        }

        /// <summary>
        /// Forgets every scene, object, routine and timer, and the time: a new start of the program.
        /// </summary>
        public static void Reset()
        {
            scenes.Clear();
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            timers = new List<Timer>();
            destroys = new List<(Object, double)>();
            context.posts.Clear();
            pendingScene = -1;
            frame = 0;
            time = fixedTime = 0;
            Input.Release();
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames at Application.targetFrameRate for the given virtual seconds (one at least).
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Every frame lasts exactly this long, so at the default of 60 frames a second, time grows
        /// by 1/60 s each frame, whereas in Unity the length of a frame varies with load.
        /// </summary>
        internal static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        private static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frame++;
            time += FrameTime;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => b.started))
                {
                    Send(behaviour, "FixedUpdate");
                }
                Physics.Step(Time.fixedDeltaTime);
                Resume(c => c.wait is WaitForFixedUpdate);
                inFixedStep = false;
            }
            RunStarts();
            // Only Update is sent here, and LateUpdate is never sent, unlike Unity, which calls
            // LateUpdate on each enabled behaviour after every Update of the frame has run.
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                Send(behaviour, "Update");
            }
            while (context.posts.Count > 0)
            {
                var (callback, state) = context.posts.Dequeue();
                Guard(() => callback(state));
            }
            Resume(c => c.wait is WaitForSeconds seconds ? time >= c.resumeAt - 1e-6
                : !(c.wait is YieldInstruction) && c.yieldFrame < frame);
            foreach (Timer timer in timers.Where(t => t.due <= time + 1e-6).OrderBy(t => t.due).ToList())
            {
                timers.Remove(timer);
                if (!timer.owner.destroyed)
                {
                    Guard(timer.action);
                }
            }
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var entry in destroys.Where(d => d.due <= time + 1e-6).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.obj);
            }
            coroutines.RemoveAll(c => c.done);
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
            Input.EndFrame();
        }

        internal static void LoadScene(int index, string name)
        {
            if (index < 0)
            {
                index = scenes.FindIndex(s => s.name == name);
            }
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = index;
        }

        private static void Load(int index)
        {
            pendingScene = -1;
            foreach (GameObject gameObject in objects.Where(o => !o.transform.root.gameObject.keptOnLoad && o.transform.parent == null).ToList())
            {
                DestroyNow(gameObject);
            }
            quiet++;
            scenes[index].build();
            quiet--;
            Awaken(objects.ToList(), false);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        internal static bool IsLive(GameObject gameObject)
        {
            return !gameObject.destroyed && !gameObject.IsTemplate && gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(IsLive).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken && b.enabled && !b.destroyed).ToList();
        }

        internal static IEnumerable<T> Find<T>() where T : class
        {
            return objects.Where(IsLive).SelectMany(o => o.components.Where(c => !c.destroyed).OfType<T>());
        }

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            if (quiet == 0 && component is MonoBehaviour && IsLive(component.gameObject))
            {
                Awaken(new List<GameObject> { component.gameObject }, false);
            }
        }

        private static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform)
            {
                list.AddRange(Subtree(child.gameObject));
            }
            return list;
        }

        /// <summary>
        /// Awake for every behaviour of the live objects that has not had it, then OnEnable for
        /// those (or, on an activation, for all of them).
        /// </summary>
        private static void Awaken(List<GameObject> gameObjects, bool enableAll)
        {
            var enabling = new List<MonoBehaviour>();
            foreach (GameObject gameObject in gameObjects)
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!IsLive(gameObject) || behaviour.destroyed)
                    {
                        continue;
                    }
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                        enabling.Add(behaviour);
                    }
                    else if (enableAll)
                    {
                        enabling.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in enabling.Where(b => b.enabled && !b.destroyed && IsLive(b.gameObject)))
            {
                Send(behaviour, "OnEnable");
            }
        }

        internal static void SetActive(GameObject gameObject, bool value)
        {
            if (gameObject.activeSelfFlag == value)
            {
                return;
            }
            List<GameObject> subtree = Subtree(gameObject);
            List<GameObject> wasLive = subtree.Where(IsLive).ToList();
            gameObject.activeSelfFlag = value;
            if (quiet > 0 || gameObject.IsTemplate || gameObject.destroyed)
            {
                return;
            }
            if (value)
            {
                Awaken(subtree.Where(o => IsLive(o) && !wasLive.Contains(o)).ToList(), true);
                return;
            }
            foreach (GameObject disabled in wasLive)
            {
                SendToAll(disabled, "OnDisable");
            }
            foreach (Coroutine coroutine in coroutines.Where(c => !IsLive(c.owner.gameObject)))
            {
                coroutine.done = true;
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            destroys.Add((obj, time + delay));
        }

        /// <summary>
        /// Destroyed behaviours get OnDisable but never OnDestroy in this stub, unlike Unity, which
        /// sends OnDestroy to each destroyed behaviour whose object had been active.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken && IsLive(behaviour.gameObject))
                {
                    Send(behaviour, "OnDisable");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            List<GameObject> subtree = Subtree(gameObject);
            foreach (GameObject disabled in subtree.Where(IsLive).ToList())
            {
                SendToAll(disabled, "OnDisable");
            }
            foreach (GameObject dead in subtree)
            {
                dead.destroyed = true;
                dead.components.ForEach(c => c.destroyed = true);
                objects.Remove(dead);
            }
            gameObject.transform.SetParent(null);
        }

        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            quiet++;
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (FieldInfo field in SerializedFields(pair.Key.GetType()))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            quiet--;
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (quiet == 0)
            {
                Awaken(Subtree(copy), false);
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                {
                    // A public readonly field passes this filter and is copied to the clone,
                    // unlike Unity, whose serializer leaves readonly fields out.
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                serializedFields[type] = fields = list.ToArray();
            }
            return fields;
        }

        /// <summary>
        /// References into the cloned hierarchy point at the clones, also inside arrays and lists.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Values that are neither Objects, arrays nor generic lists come back unchanged, so an
            // instance of a serializable class or a Gradient held in a field is shared by the
            // original and its clone. Unity's Instantiate instead serialises such fields, so each
            // clone gets its own copy.
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !IsLive(owner.gameObject))
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => !c.done && due(c)).ToList())
            {
                if (coroutine.done)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !IsLive(coroutine.owner.gameObject))
                {
                    coroutine.done = true;
                    continue;
                }
                Step(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            if (coroutine.wait is WaitForSeconds seconds)
            {
                coroutine.resumeAt = time + seconds.seconds;
            }
        }

        internal static void Schedule(Object owner, float delay, string name, Action action)
        {
            timers.Add(new Timer { owner = owner, due = time + delay, name = name, action = action });
        }

        internal static void Cancel(Object owner, string name)
        {
            timers.RemoveAll(t => t.owner == owner && t.name == name);
        }

        /// <summary>
        /// Calls the named method, of any access, that takes no parameters.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            if (Method(behaviour.GetType(), methodName, 0) == null)
            {
                Debug.LogError($"Trying to Invoke method: {behaviour.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            Send(behaviour, methodName);
        }

        /// <summary>
        /// Sends a message to one behaviour, if its class has that method; what it throws is logged.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = Method(behaviour.GetType(), message, argument == null ? 0 : 1);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, argument == null ? null : new[] { argument }));
            }
        }

        /// <summary>
        /// Sends a message to every behaviour on the object.
        /// </summary>
        internal static void SendToAll(GameObject gameObject, string message, object argument = null)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.awoken && behaviour.enabled && !behaviour.destroyed)
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        private static MethodInfo Method(Type type, string name, int parameters)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
