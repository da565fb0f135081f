// Stand-in for Unity's player loop: the scene's objects, Awake / Start / Update / LateUpdate,
// Invoke, coroutines, animator clips, 2D contacts and scene loads, run one frame at a time by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        private static bool deferAwake = true;
        private static bool inFrame;
        private static int frame;
        private static string pendingScene;

        /// <summary>What a player would see or hear: the kind ("text", "shown", "hidden", "sound",
        /// "log", "error", "analytics", "web", "scene") and what it was.</summary>
        public static event Action<string, string> Heard;

        public const float FrameTime = 1f / 60f;

        internal static void Report(string kind, string text) => Heard?.Invoke(kind, text);

        internal static bool Quiet => deferAwake;

        /// <summary>Forgets every object, timer, key and setting, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
                go.destroyed = true;
            scene.Clear();
            invocations.Clear();
            coroutines.Clear();
            contacts.Clear();
            deferAwake = true;
            inFrame = false;
            pendingScene = null;
            Heard = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
        }

        /// <summary>Takes a built object out of the scene: a prefab or asset, never updated, that the
        /// scripts instantiate or read.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject root = obj as GameObject ?? (obj as Component).gameObject;
            foreach (GameObject go in tree(root))
            {
                go.isAsset = true;
                scene.Remove(go);
            }
            return obj;
        }

        internal static void Add(GameObject go) => scene.Add(go);

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in scene)
            {
                if (go.transform.parent == null)
                    yield return go;
            }
        }

        internal static GameObject Find(string name)
        {
            return scene.Find(go => go.name == name && go.activeInHierarchy);
        }

        private static IEnumerable<GameObject> tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject go in tree(child.gameObject))
                    yield return go;
            }
        }

        private static bool underCanvas(Transform t) => t != null && (t.GetComponent<Canvas>() != null || underCanvas(t.parent));

        /// <summary>Awake, once, on the behaviours of a scene object's active tree.</summary>
        internal static void Awaken(GameObject root)
        {
            if (deferAwake || root.isAsset || !root.activeInHierarchy)
                return;
            foreach (GameObject go in tree(root))
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                    }
                }
            }
        }

        /// <summary>
        /// Here a change of state only awakes a newly active tree, or stops the coroutines of
        /// behaviours no longer active in the hierarchy. Unity does the same but also sends
        /// OnEnable or OnDisable, which this never does.
        /// </summary>
        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value)
                return;
            bool wasActive = go.activeInHierarchy;
            go.active = value;
            if (!wasActive)
                Awaken(go);
            else
                coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
            if (!deferAwake && !go.isAsset && underCanvas(go.transform))
                Report(value ? "shown" : "hidden", go.name);
        }

        /// <summary>
        /// Destruction happens at once here, and no OnDisable or OnDestroy is sent. Unity instead
        /// waits until after the current frame's update loop to destroy the object, and it calls
        /// OnDestroy.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject root)
            {
                root.transform.parent?.children.Remove(root.transform);
                foreach (GameObject go in tree(root))
                {
                    go.destroyed = true;
                    go.components.ForEach(component => component.destroyed = true);
                    scene.Remove(go);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = copyTree(source, null, clones);
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
                copy.transform.position = position.Value;
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component from && !(from is Transform))
                    copyFields(from, (Component)pair.Value, clones);
            }
            Awaken(copy);
            return (T)clones[original];
        }

        private static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.transform.SetParent(parent);
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                clones[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                copyTree(child.gameObject, copy.transform, clones);
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, private and unserialized ones too, and by reference, so
        /// a list or array ends up shared by the original and the clone. Unity's Instantiate copies
        /// only serialized fields, into new lists and arrays.
        /// </summary>
        private static void copyFields(Component from, Component to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                    continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object reference && clones.TryGetValue(reference, out Object clone))
                        value = clone;
                    field.SetValue(to, value);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, startFrame = frame };
            if (advance(coroutine))
                coroutines.Add(coroutine);
            return coroutine;
        }

        private static bool advance(Coroutine coroutine)
        {
            try
            {
                return coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report("error", e.ToString());
                return false;
            }
        }

        /// <summary>Calls a message such as Update on a behaviour, private methods included; what it
        /// throws is reported, as Unity logs it, and the frame goes on.</summary>
        internal static void Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = find(behaviour.GetType(), name, args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Report("error", e.InnerException.ToString());
            }
        }

        private static MethodInfo find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        private static bool alive(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        /// <summary>Runs frames for that many seconds of game time at 60 a second.</summary>
        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
                Step();
        }

        /// <summary>One frame: Start for the newly awoken, the player's input (a click, say), Update,
        /// due Invokes, coroutines, animators, physics (none while the time scale is 0), LateUpdate,
        /// then a scene load asked for during the frame.</summary>
        public static void Step(Action input = null)
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            inFrame = true;
            frame++;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            List<Animator> animators = new List<Animator>();
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                behaviours.AddRange(go.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
                animators.AddRange(go.components.FindAll(c => c is Animator).ConvertAll(c => (Animator)c));
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.awoken && !behaviour.started && behaviour.enabled && alive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            try
            {
                input?.Invoke();
            }
            catch (Exception e)
            {
                Report("error", e.ToString());
            }
            broadcast(behaviours, "Update");
            runInvocations();
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.startFrame == frame || coroutine.routine.Current is AsyncOperation operation && !operation.isDone)
                    continue;
                if (!coroutines.Contains(coroutine) || coroutine.owner.destroyed || !advance(coroutine))
                    coroutines.Remove(coroutine);
            }
            animators.ForEach(animator => { if (animator.enabled && !animator.destroyed) animator.Advance(Time.deltaTime); });
            // Physics runs here once a frame, after Update, Invokes, coroutines and animators.
            // Unity steps 2D physics on its fixed timestep before Update.
            if (Time.timeScale > 0)
                physics();
            broadcast(behaviours, "LateUpdate");
            inFrame = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                load(name);
            }
        }

        private static void broadcast(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.enabled && alive(behaviour))
                    Send(behaviour, message);
            }
        }

        private static void runInvocations()
        {
            while (true)
            {
                Invocation next = null;
                foreach (Invocation invocation in invocations)
                {
                    if (invocation.due <= Time.time && (next == null || invocation.due < next.due))
                        next = invocation;
                }
                if (next == null)
                    return;
                invocations.Remove(next);
                if (!next.owner.destroyed)
                    Send(next.owner, next.method);
            }
        }

        /// <summary>Every pair of enabled colliders of different objects that begins to overlap sends
        /// OnCollisionEnter2D to both, each told of the other.</summary>
        private static void physics()
        {
            List<Collider2D> colliders = new List<Collider2D>(Colliders());
            HashSet<(int, int)> touching = new HashSet<(int, int)>();
            foreach (Collider2D a in colliders)
            {
                if (!receives(a.gameObject))
                    continue;
                foreach (Collider2D b in colliders)
                {
                    // No collider ever touches another under the same root, even with no
                    // Rigidbody2D in play. Unity ignores only pairs that share one Rigidbody2D.
                    if (a == null || b == null || !a.enabled || !b.enabled || root(a.transform) == root(b.transform) || !a.Overlaps(b))
                        continue;
                    (int, int) pair = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                    // Unlike Unity, a contact here needs no Rigidbody2D, and only
                    // OnCollisionEnter2D is sent, never a Stay or Exit message.
                    if (touching.Add(pair) && !contacts.Contains(pair))
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b));
                        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a));
                    }
                }
            }
            contacts = touching;
        }

        private static Transform root(Transform t) => t.parent == null ? t : root(t.parent);

        private static bool receives(GameObject go)
        {
            return go.components.Exists(c => c is MonoBehaviour && find(c.GetType(), "OnCollisionEnter2D", 1) != null);
        }

        internal static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components)
                {
                    if (component is Collider2D collider && collider.enabled)
                        yield return collider;
                }
            }
        }

        internal static void LoadScene(string name)
        {
            if (inFrame)
                pendingScene = name;
            else
                load(name);
        }

        /// <summary>Removes the scene's objects and has the host build the next scene, whose
        /// behaviours then awake; they start with the next frame.</summary>
        private static void load(string name)
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                    Destroy(go);
            }
            invocations.Clear();
            coroutines.Clear();
            contacts.Clear();
            Time.timeSinceLevelLoad = 0;
            SceneManager.active = new Scene(name);
            Report("scene", name);
            deferAwake = true;
            SceneManager.builder?.Invoke(name);
            deferAwake = false;
            foreach (GameObject go in new List<GameObject>(Roots()))
                Awaken(go);
        }
    }
}
