// Stand-in for the Unity engine's player loop and scene manager: runs one frame at a time
// (Start, mouse messages, Update, coroutines, LateUpdate, end of frame), sends the message
// methods the behaviours declare (on base classes too), and loads scenes at the frame's end.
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
        /// <summary>
        /// Every frame advances time by exactly this amount here, whereas Unity's deltaTime varies
        /// from frame to frame.
        /// </summary>
        public const float deltaTime = 0.05f;
        internal static int frameCount;
        internal static double time => frameCount * (double)deltaTime;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string sceneName = "", pendingScene;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> toWake = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static GameObject hovered;

        // Clears everything, scenes kept by DontDestroyOnLoad too, for a new run of the game.
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            coroutines.Clear();
            toWake.Clear();
            frameCount = 0;
            sceneName = "";
            pendingScene = null;
            hovered = null;
            Input.mousePosition = Vector3.zero;
        }

        internal static IEnumerable<Object> Live(Type type) =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);

        static Behaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<Behaviour>()).ToArray();

        public static void Frame()
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.awoken && !b.started && b.Alive && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Mouse();
            Each("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.endOfFrame && co.frame < frameCount && time >= co.resumeAt - 1e-6)
                {
                    Resume(co);
                }
            }
            Each("LateUpdate");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.endOfFrame)
                {
                    Resume(co);
                }
            }
            DestroyQueued();
            if (pendingScene != null)
            {
                LoadNow();
            }
            Input.buttonDown = false;
            frameCount++;
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && b.Alive && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        // OnMouseEnter and OnMouseExit go to the object under the mouse's ray.
        static void Mouse()
        {
            Camera cam = Camera.main;
            GameObject now = null;
            if (cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                now = hit.collider.gameObject;
            }
            if (now != hovered)
            {
                GameObject was = hovered;
                hovered = now;
                SendAll(was, "OnMouseExit");
                SendAll(now, "OnMouseEnter");
            }
        }

        static void SendAll(GameObject o, string message)
        {
            if (o && o.activeInHierarchy)
            {
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToArray())
                {
                    if (b.enabled)
                    {
                        Send(b, message);
                    }
                }
            }
        }

        internal static void Send(Behaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                messages[(b.GetType(), message)] = method;
            }
            try
            {
                // A Start or other message that returns IEnumerator is only called here, so none
                // of its body runs, unlike Unity, which starts such a method as a coroutine.
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Added(Component component)
        {
            if (component is Behaviour b)
            {
                toWake.Add(b);
                if (!building)
                {
                    WakeAll();
                }
            }
        }

        static void WakeAll()
        {
            foreach (Behaviour b in toWake.ToArray())
            {
                if (!b.Alive)
                {
                    toWake.Remove(b);
                }
                else if (b.gameObject.activeInHierarchy)
                {
                    toWake.Remove(b);
                    b.awoken = true;
                    Send(b, "Awake");
                    if (b.enabled)
                    {
                        Send(b, "OnEnable");
                    }
                }
            }
        }

        internal static void ActiveChanged(GameObject o, bool on)
        {
            if (building)
            {
                return;
            }
            foreach (Behaviour b in o.components.OfType<Behaviour>().ToArray())
            {
                if (b.awoken && b.enabled)
                {
                    Send(b, on ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, on);
                }
            }
            if (on)
            {
                WakeAll();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // A coroutine ends with its object, as in the engine.
        static void Resume(Coroutine co)
        {
            if (co.owner && co.owner.gameObject.activeInHierarchy)
            {
                Advance(co);
            }
            else
            {
                coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.frame = frameCount;
            co.endOfFrame = co.routine.Current is WaitForEndOfFrame;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, a nested Coroutine
            // included, waits just one frame here, whereas Unity waits for a yielded Coroutine to
            // finish.
            co.resumeAt = time + ((co.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        static void DestroyQueued()
        {
            foreach (Object obj in destroyQueue.ToArray())
            {
                if (obj is GameObject o)
                {
                    DestroyNow(o);
                }
                else if (obj is Component c && c.Alive)
                {
                    if (c is Behaviour b && b.awoken && b.isActiveAndEnabled)
                    {
                        Send(b, "OnDisable");
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
        }

        /// <summary>
        /// Destroyed objects and components get OnDisable here but never OnDestroy, unlike Unity,
        /// which sends OnDestroy to each behaviour it destroys.
        /// </summary>
        static void DestroyNow(GameObject o)
        {
            if (!o)
            {
                return;
            }
            if (o.activeInHierarchy)
            {
                ActiveChanged(o, false);
            }
            o.transform.parent?.children.Remove(o.transform);
            var all = new List<Transform> { o.transform };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].children);
                all[i].gameObject.destroyed = true;
                objects.Remove(all[i].gameObject);
            }
        }

        // Everything not kept by DontDestroyOnLoad goes; the new scene is built by the sceneLoaded
        // handlers, and its behaviours wake once it is whole.
        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject o in objects.ToArray())
            {
                if (o.transform.parent == null && !o.kept)
                {
                    DestroyNow(o);
                }
            }
            sceneName = name;
            building = true;
            try
            {
                // Behaviours added by the sceneLoaded handlers get Awake and OnEnable only after
                // every handler has returned, whereas Unity wakes a loaded scene's objects before
                // it raises sceneLoaded.
                SceneManager.Loaded(new Scene(name));
            }
            finally
            {
                building = false;
            }
            WakeAll();
            DestroyQueued();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene> sceneLoaded;

        // The scene is swapped at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene(Engine.sceneName);

        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene);
    }
}
