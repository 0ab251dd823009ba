// Stand-in for Unity's engine (UnityEngine): the player loop, scenes, time, input and the hosting page, written from the calls the game makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<GameObject> PendingDestroys = new List<GameObject>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static bool Building;
        internal static int Frame;
        private static Dictionary<string, MethodInfo> _Methods = new Dictionary<string, MethodInfo>();

        // The most derived declaration of a script's method with that name and number of parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.Name == name && method.GetParameters().Length == parameters)
                        found = method;
            return _Methods[key] = found;
        }

        internal static void Call(MonoBehaviour script, string name)
        {
            MethodInfo method = FindMethod(script.GetType(), name, 0);
            if (method == null)
                return;
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component component in go._components.ToArray())
            {
                MethodInfo method = component is MonoBehaviour ? FindMethod(component.GetType(), name, hasValue ? 1 : 0) : null;
                // Unlike Unity, whose SendMessage by default logs an error when no component on
                // the object has the method, this stub skips components without it and reports
                // nothing.
                if (method == null)
                    continue;
                object[] args = hasValue ? new object[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType) } : null;
                try
                {
                    method.Invoke(component, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // Awakes the scripts of every active object in the tree that have not awoken yet.
        internal static void AwakeTree(GameObject go)
        {
            if (Building || go._destroyed || !go.activeInHierarchy)
                return;
            foreach (Component component in go._components.ToArray())
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null && !script._awoken)
                {
                    script._awoken = true;
                    Call(script, "Awake");
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
                AwakeTree(child.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            if (go._destroyed)
                return;
            // Deactivated first, as in Unity, so the scripts' OnDestroy no longer find it.
            go._dying = true;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            CollectScripts(go, scripts);
            foreach (MonoBehaviour script in scripts)
                Call(script, "OnDestroy");
            MarkDestroyed(go);
            go.transform.SetParent(null, false);
        }

        private static void CollectScripts(GameObject go, List<MonoBehaviour> scripts)
        {
            foreach (Component component in go._components)
                if (component is MonoBehaviour && ((MonoBehaviour)component)._awoken)
                    scripts.Add((MonoBehaviour)component);
            foreach (Transform child in go.transform._children)
                CollectScripts(child.gameObject, scripts);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go._destroyed = go._gone = true;
            Objects.Remove(go);
            foreach (Transform child in go.transform._children)
                MarkDestroyed(child.gameObject);
        }

        internal static void Unload()
        {
            // As at an unload, every object is destroyed before any OnDestroy runs.
            GameObject[] all = Objects.ToArray();
            foreach (GameObject go in all)
                go._destroyed = true;
            foreach (GameObject go in all)
                foreach (Component component in go._components)
                    if (component is MonoBehaviour && ((MonoBehaviour)component)._awoken)
                        Call((MonoBehaviour)component, "OnDestroy");
            foreach (GameObject go in all)
                go._gone = true;
            Objects.Clear();
            PendingDestroys.Clear();
            Coroutines.Clear();
        }

        // Runs the coroutine to its next yield; false once it has ended.
        internal static bool Step(Coroutine coroutine)
        {
            coroutine.StepFrame = Frame;
            try
            {
                if (!coroutine.Routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            WaitForSeconds wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.ResumeTime = wait != null ? Time.time + wait.Seconds : 0;
            return true;
        }

        internal static List<MonoBehaviour> RunningScripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component component in go._components.ToArray())
                    {
                        MonoBehaviour script = component as MonoBehaviour;
                        if (script != null && script._awoken && script.enabled)
                            scripts.Add(script);
                    }
            return scripts;
        }

        internal static bool Running(MonoBehaviour script)
        {
            return !script._gameObject._destroyed && script._gameObject.activeInHierarchy && script.enabled;
        }
    }

    public static class Application
    {
        private static Dictionary<string, Action> _Scenes = new Dictionary<string, Action>();
        private static string _PendingLevel;

        public static string loadedLevelName { get; private set; }

        // What the hosting web page was asked, one "name(args)" a call.
        public static List<string> ExternalCalls = new List<string>();

        public static void ExternalCall(string functionName, params object[] args)
        {
            // Unlike Unity, which calls the named JavaScript function on the hosting page, this
            // stub only records the call as text for the host to read.
            ExternalCalls.Add(functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void LoadLevel(string name)
        {
            _PendingLevel = name;
        }

        // Host: the builder that makes a scene's objects, as a scene file would.
        public static void RegisterScene(string name, Action build)
        {
            _Scenes[name] = build;
        }

        // Host: one frame of the player loop.
        public static void RunFrame(float deltaTime)
        {
            Scene.Frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (MonoBehaviour script in Scene.RunningScripts())
                if (!script._started && Scene.Running(script))
                {
                    script._started = true;
                    Scene.Call(script, "Start");
                }
            // Unity also runs FixedUpdate and LateUpdate each frame; this stub calls only Start
            // and Update on scripts.
            foreach (MonoBehaviour script in Scene.RunningScripts())
                if (script._started && Scene.Running(script))
                    Scene.Call(script, "Update");
            foreach (Coroutine coroutine in Scene.Coroutines.ToArray())
            {
                if (coroutine.Owner._gameObject._destroyed || !coroutine.Owner._gameObject.activeInHierarchy)
                    Scene.Coroutines.Remove(coroutine);
                else if (coroutine.StepFrame < Scene.Frame && Time.time >= coroutine.ResumeTime && !Scene.Step(coroutine))
                    Scene.Coroutines.Remove(coroutine);
            }
            while (Scene.PendingDestroys.Count > 0)
            {
                GameObject go = Scene.PendingDestroys[0];
                Scene.PendingDestroys.RemoveAt(0);
                Scene.Destroy(go);
            }
            if (_PendingLevel != null)
            {
                string level = _PendingLevel;
                _PendingLevel = null;
                Scene.Unload();
                loadedLevelName = level;
                Scene.Building = true;
                try
                {
                    // A level name that was never registered throws KeyNotFoundException here,
                    // whereas Unity logs an error that the level cannot be loaded.
                    _Scenes[level]();
                }
                finally
                {
                    Scene.Building = false;
                }
                foreach (GameObject go in Scene.Objects.ToArray())
                    if (go.transform.parent == null)
                        Scene.AwakeTree(go);
            }
            Input.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Space,
    }

    public static class Input
    {
        private static HashSet<int> _Buttons = new HashSet<int>();
        private static HashSet<KeyCode> _Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool GetMouseButtonDown(int button) { return _Buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return _Keys.Contains(key); }

        // Host: presses for the next frame only.
        public static void PressMouseButton(int button) { _Buttons.Add(button); }
        public static void PressKey(KeyCode key) { _Keys.Add(key); }

        internal static void Clear()
        {
            _Buttons.Clear();
            _Keys.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 in this stub; Unity reports the real size of the screen or player
        /// window.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            // Only the exception's type name and message go to standard error; Unity's console
            // also shows the stack trace.
            Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }
}
