// The stand-in's own runtime (not a Unity class): what only the player calls, and the engine's
// bookkeeping behind it: scenes, prefabs, the frame loop, messages, coroutines, clone and destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Each Frame advances Time by exactly this amount, whereas Unity's deltaTime follows the
        /// real time each frame took.
        /// </summary>
        public static float FrameTime = 1f / 30f;
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> guiUsers = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static bool loading;
        static bool cloning;
        static int pendingScene = -1;
        internal static int activeScene = -1;

        // Scenes

        public static void RegisterScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));
        public static void ClearScenes() => scenes.Clear();
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].Key : "";
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.Key == name);

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
            pendingScene = index;
        }

        public static void LoadScene(int index)
        {
            Debug.Log("Loading scene " + index + " (" + scenes[index].Key + ")");
            activeScene = index;
            Load(scenes[index].Value);
        }

        // Replaces the world with what build makes; every object of it wakes once all exist.
        public static void Load(Action build)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            // Pending delayed destroys are dropped on every load, even for objects kept across
            // loads, which Unity still destroys when their delay ends.
            destroyQueue.Clear();
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in objects.ToList())
            {
                if (go.awoken || go.InPrefab) continue;
                go.awoken = true;
            }
            foreach (var root in objects.Where(g => g.transform.parent == null && !g.isPrefab && !g.destroyed).ToList())
                if (root.activeInHierarchy) Activate(root);
        }

        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        // The frame loop

        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();
            EventSystems.EventSystem.current?.Process();
            Physics.Step();
            AI.NavMeshAgent.Step(FrameTime);
            Video.VideoPlayer.Step(FrameTime);
            Each(updaters, mb => mb.update);
            RunCoroutines();
            Each(lateUpdaters, mb => mb.lateUpdate);
            // OnGUI runs once a frame here, while Unity calls it once per GUI event, at least for
            // layout and repaint each frame.
            Each(guiUsers, mb => mb.onGUI);
            EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Quit()
        {
            foreach (var mb in Behaviours()) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours()) Send(mb, "OnApplicationPause", paused);
        }

        // Input, as the player sets it

        public static void SetPointer(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void SetButton(int button, bool held) => Input.buttons[button] = held;
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
            // Only letters (always lower case), digits and space reach inputString; Unity also
            // records capitals, punctuation, backspace as \b and Return as \n.
            if (key >= KeyCode.A && key <= KeyCode.Z) Input.inputString += key.ToString().ToLowerInvariant();
            else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) Input.inputString += (char)('0' + (key - KeyCode.Alpha0));
            else if (key == KeyCode.Space) Input.inputString += " ";
        }

        // Objects

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.awoken = !loading && !cloning;
        }

        internal static int IndexOf(GameObject go) => objects.IndexOf(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.InPrefab).ToList();

        internal static IEnumerable<Object> FindAll(Type type)
        {
            var active = SceneObjects().Where(g => g.activeInHierarchy);
            if (typeof(GameObject).IsAssignableFrom(type)) return active.Cast<Object>();
            return active.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }

        internal static GameObject RootOf(Object o) => (o as GameObject ?? (o as Component)?.gameObject)?.transform.root.gameObject;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            behaviours.Where(mb => !mb.destroyed && mb.gameObject.activeInHierarchy).ToList();

        static void Each(List<MonoBehaviour> list, Func<MonoBehaviour, Action> pick)
        {
            list.RemoveAll(mb => mb.destroyed);
            foreach (var mb in list.ToArray())
            {
                if (!mb.enabledFlag || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                try { pick(mb)(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                pendingStart.RemoveAll(mb => mb.destroyed);
                var ready = pendingStart.Where(mb => mb.enabledFlag && mb.gameObject.activeInHierarchy).ToList();
                if (ready.Count == 0) return;
                var starting = new HashSet<MonoBehaviour>(ready);
                pendingStart.RemoveAll(mb => starting.Contains(mb));
                foreach (var mb in ready)
                {
                    if (mb.destroyed) continue;
                    mb.started = true;
                    if ((mb.update = Bind(mb, "Update")) != null) updaters.Add(mb);
                    if ((mb.lateUpdate = Bind(mb, "LateUpdate")) != null) lateUpdaters.Add(mb);
                    if ((mb.onGUI = Bind(mb, "OnGUI")) != null) guiUsers.Add(mb);
                    Send(mb, "Start");
                }
            }
        }

        internal static void MakeRect(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform { gameObjectRef = go };
            rect.localPositionValue = old.localPositionValue;
            rect.localRotationValue = old.localRotationValue;
            rect.localScaleValue = old.localScaleValue;
            rect.parentRef = old.parentRef;
            rect.children = old.children;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rect;
            foreach (var child in rect.children) child.parentRef = rect;
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
        }

        // Activation and messages

        internal static void Awaken(Component c)
        {
            if (!c.added)
            {
                c.added = true;
                c.OnAdded();
            }
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            behaviours.Add(mb);
            pendingStart.Add(mb);
            Send(mb, "Awake");
            if (mb.enabledFlag && !mb.destroyed) Send(mb, "OnEnable");
            if (!mb.destroyed) Send(mb, "OnApplicationPause", false);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.awoken || go.destroyed) return;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (c is MonoBehaviour mb && mb.awoken) { if (mb.enabledFlag) Send(mb, "OnEnable"); }
                else Awaken(c);
                if (!go.activeInHierarchy) return;
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                coroutines.ForEach(c => { if (c.owner == mb) c.done = true; });
                if (mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (!go.awoken) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        static MethodInfo Find(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            if (messages.TryGetValue(key, out var found)) return found;
            MethodInfo method = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                method = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            return messages[key] = method;
        }

        static Action Bind(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            return m == null || m.GetParameters().Length > 0 ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        internal static void Send(Component target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            // A message method that returns IEnumerator, such as an IEnumerator Start, is only
            // called here and its routine is never stepped, whereas Unity runs it as a coroutine.
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken && !mb.destroyed) Send(mb, name, arg);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which) => coroutines.ForEach(c => { if (which(c)) c.done = true; });

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            var current = c.routine.Current;
            c.waitingFor = null;
            c.resumeAt = Time.time;
            c.resumeFrame = Time.frameCount + 1;
            // Any other yielded value just waits one frame here, whereas Unity resumes
            // WaitForEndOfFrame, for example, later in the same frame.
            if (current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (current is Coroutine inner) c.waitingFor = inner;
            else if (current is IEnumerator nested) c.waitingFor = StartCoroutine(c.owner, nested);
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Time.frameCount < c.resumeFrame || Time.time + 1e-4f < c.resumeAt) continue;
                if (c.waitingFor is Coroutine inner && !inner.done) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void EndOfFrame()
        {
            behaviours.RemoveAll(mb => mb.destroyed);
            var due = destroyQueue.Where(d => d.Value <= Time.time + 1e-4f).ToList();
            destroyQueue.RemoveAll(d => due.Contains(d));
            foreach (var d in due) DestroyNow(d.Key);
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.awoken && go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabledFlag && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                c.OnRemoved();
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
                c.OnRemoved();
            }
            coroutines.ForEach(c => { if (c.owner.gameObject == go) c.done = true; });
            go.destroyed = true;
            objects.Remove(go);
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            cloning = true;
            try { root = CloneTree(source, map, pairs); }
            finally { cloning = false; }
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentRef = parent;
                parent.children.Add(root.transform);
            }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (!loading)
            {
                foreach (var go in root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)) go.awoken = !go.InPrefab;
                if (root.activeInHierarchy) Activate(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelf_ = source.activeSelf_;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform.children)
            {
                var copy = CloneTree(child.gameObject, map, pairs);
                copy.transform.parentRef = go.transform;
                go.transform.children.Add(copy.transform);
            }
            return go;
        }

        static readonly object Skip = new object();

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var value = CloneValue(f.GetValue(source), map);
                    if (value != Skip) f.SetValue(target, value);
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            // Any struct is copied whole here, including ones Unity would not serialize for
            // lacking [Serializable], and Object references inside a struct are not remapped to
            // the clones.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    var element = CloneValue(array.GetValue(i), map);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    var element = CloneValue(item, map);
                    list.Add(element == Skip ? null : element);
                }
                return list;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !(value is IDictionary))
            {
                var copy = type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return Skip;
        }
    }
}
