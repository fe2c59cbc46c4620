// The engine's own part, for the example program and the tests only (not engine API): prefab assets,
// setting a serialized field by name as the scene loader does, scene builders, this frame's input,
// stepping frames in the engine's order, and clearing the scene. A stand-in; no engine code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static bool loading, inFrame;
        static string pendingScene;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Every live object of the scene, roots and children, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => live.Where(go => !go.destroyed);

        public static void Scene(string name, Action build) => scenes[name] = build;

        /// <summary>Makes go and its children a prefab asset: never alive, copied alive by Instantiate,
        /// returned by Resources.Load under its name.</summary>
        public static GameObject Prefab(GameObject go)
        {
            Unregister(go);
            assets[go.name] = go;
            return go;
        }

        /// <summary>Sets serialized fields by name, as the scene loader does: Set(target, "a", 1, "b", x).</summary>
        public static void Set(object target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                string name = (string)namesAndValues[i];
                FieldInfo field = null;
                for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
                    field = t.GetField(name, Declared) ?? t.GetField("<" + name + ">k__BackingField", Declared);
                if (field == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
                object value = namesAndValues[i + 1];
                if (value != null && field.FieldType.IsPrimitive && value.GetType() != field.FieldType)
                    value = Convert.ChangeType(value, field.FieldType);
                field.SetValue(target, value);
            }
        }

        public static void SetInput(IEnumerable<KeyCode> held, float mouseX = 0f, float mouseY = 0f)
        {
            Input.held = new HashSet<KeyCode>(held);
            Input.mouseX = mouseX;
            Input.mouseY = mouseY;
        }

        /// <summary>One frame of 1/60 s in the engine's order.</summary>
        public static void Step()
        {
            // Each step runs exactly one FixedUpdate at the fixed 1/60 s and never calls
            // LateUpdate. In Unity, FixedUpdate runs zero or more times a frame on its own
            // timestep, and LateUpdate follows Update and the coroutines.
            inFrame = true;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            RunStarts();
            foreach (var b in Running()) Call(b, "FixedUpdate");
            Physics.Simulate();
            foreach (var b in Running()) Call(b, "Update");
            RunRoutines();
            RunInvokes();
            foreach (var agent in Alive<NavMeshAgent>()) agent.Advance();
            foreach (var system in Alive<ParticleSystem>()) system.Advance();
            RunDestroys();
            inFrame = false;
            Input.heldLastFrame = new HashSet<KeyCode>(Input.held);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        public static void Clear()
        {
            EndScene();
            assets.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.held.Clear();
            Input.heldLastFrame.Clear();
            Input.mouseX = Input.mouseY = 0;
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: no builder");
            if (inFrame) pendingScene = name;
            else Load(name);
        }

        static void Load(string name)
        {
            EndScene();
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var go in live.ToArray())
                if (go.transform.parent == null) Wake(go);
        }

        static void EndScene()
        {
            foreach (var go in live.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            live.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            Physics.Reset();
        }

        internal static Object FindAsset(string name) => assets.TryGetValue(name, out var go) ? go : null;

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            live.Add(go);
        }

        static void Unregister(GameObject go)
        {
            go.inScene = false;
            live.Remove(go);
            foreach (var child in go.transform.children) Unregister(child.gameObject);
        }

        static IEnumerable<T> Alive<T>() where T : Component
        {
            foreach (var go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is T t && !c.destroyed) yield return t;
            }
        }

        static IEnumerable<MonoBehaviour> Running() => Alive<MonoBehaviour>().Where(b => b.enabled && b.started);

        static void RunStarts()
        {
            // Objects made by a Start get their own Start in the same frame, before any Update.
            for (int pass = 0; pass < 10; pass++)
            {
                var waiting = Alive<MonoBehaviour>().Where(b => b.enabled && b.awoken && !b.started).ToList();
                if (waiting.Count == 0) return;
                foreach (var b in waiting)
                {
                    if (b.destroyed || b.started) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.inScene || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b) Wake(b);
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (loading || b.awoken || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        /// <summary>Calls a message by name on a script, private ones included, as the engine does;
        /// an exception is printed and the frame goes on.</summary>
        internal static void Call(MonoBehaviour b, string name, object argument = null)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            if (method == null) return;
            try
            {
                // A one-parameter message receives the argument, which is null when none was
                // given. Any message that returns an IEnumerator is started as a coroutine here,
                // whereas Unity allows this only for some messages, such as Start, and refuses it
                // for Update.
                object result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));

        internal static void CancelInvokes(MonoBehaviour target) => invokes.RemoveAll(i => i.target == (object)target);

        static void RunInvokes()
        {
            foreach (var due in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
            {
                if (!invokes.Remove(due) || due.target.destroyed) continue;
                Call(due.target, due.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            routines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == (object)owner);

        static void RunRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (Time.frameCount >= r.resumeFrame && Time.time >= r.resumeTime - 1e-4f) Advance(r);
            }
        }

        static void Advance(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds sets a resume time. Any other yielded value, including a nested
            // Coroutine or IEnumerator, resumes on the next frame, whereas Unity waits for a
            // yielded coroutine to finish first.
            r.resumeTime = r.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target is null || target.destroyed) return;
            destroys.Add((target, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var due in destroys.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                live.Remove(go);
                return;
            }
            target.destroyed = true;
            if (target is Component component)
            {
                if (component is Transform) return;
                component.gameObject.components.Remove(component);
                // OnDestroy is the only message sent when a component goes; Unity also sends
                // OnDisable first to an enabled script on an active object.
                if (component is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            }
        }

        /// <summary>Copies like the engine: a new object per component, serialized fields copied, references
        /// into the copied hierarchy pointed at the copies; the copy is alive at once.</summary>
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally { loading = wasLoading; }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            else if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, isStatic = source.isStatic };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            // A null value stays null even for a [Serializable] class field; Unity's serializer
            // gives such a field a fresh instance in the copy.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (type.IsArray)
            {
                var array = (Array)value;
                Type element = type.GetElementType();
                var result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return result;
            }
            if (value is IList list)
            {
                Type element = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list) result.Add(CopyValue(item, element, map));
                return result;
            }
            if (IsScriptSerializable(type))
            {
                object result = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, result, map);
                return result;
            }
            return value;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
                        list.Add(f);
            return fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // Nested collections such as List<List<int>> or arrays of lists pass this check here,
            // while Unity's serializer leaves such fields out.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return (t.IsValueType && t.Assembly == typeof(Object).Assembly) || IsScriptSerializable(t);
        }

        static bool IsScriptSerializable(Type t)
            => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
               && t.Assembly != typeof(object).Assembly && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System");
    }
}
