// Stand-in for Unity's player loop (Unity engine): sends the script messages by reflection (private
// ones too, as Unity does), runs coroutines, destroys objects at the end of the frame and loads scenes.
//
// Driver API, for the console player and tests (everything else here is internal):
//   FrameStep, DataFolder, DebugBuild, Version, EchoLog, Seed(n)   settings (seconds a frame, data
//                                 asset folder, also Application.dataPath, Debug.isDebugBuild,
//                                 Application.version, echo of the log on the console, seed of
//                                 UnityEngine.Random)
//   CoroutineCount                coroutines not yet ended.
//   AddScene(name, build)         registers a scene; its build index is the order of registration.
//                                 build() creates the scene's root objects in code.
//   LoadScene(name or index)      unloads the scene's objects (not DontDestroyOnLoad ones) and builds
//                                 the new one; Awake/OnEnable run once the whole scene exists.
//   Deferred(build)               runs build the same way, outside a scene load.
//                                 Unset serialized fields are filled before Awake (Serializer.cs),
//                                 on objects left inactive once the build returns, so
//                                 fields set in a build are kept; elsewhere, to set one, create the
//                                 object inactive, set the field, then activate it.
//                                 Animator.AddEvent gives an animator the events its clips would call.
//   RunFrame() / Run(seconds)     runs frames: Start, Update, coroutines, LateUpdate, end of frame.
//   SendMessage(object, method, argument)  calls a public method on the named (or given) active
//                                 object's scripts, as a UI button wired to it does (an object
//                                 argument names an object); returns how many were called.
//   PressKey(key) / Tap(position) input seen by the next frame.
//   ApplicationPause(bool) / ApplicationFocus(bool) / ApplicationQuit()  the application messages;
//                                 HasQuit tells that the app quit (also by Application.Quit()).
//   TakeLog()                     log lines since last asked ("Error: ..." for errors).
//   ReportText(source, text)      called by the UI text stand-in when a text is set;
//   TakeChangedTexts()            texts shown (active) whose value changed since last asked
//                                 ("parent/name: text").
//   Reset()                       destroys every object and starts time again (for tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> s_Timers = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<object> s_PendingActivation = new List<object>();
        static readonly Dictionary<(Type, string, int, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, int, bool), MethodInfo>();
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<string> s_Log = new List<string>();
        static readonly Dictionary<Component, string> s_Texts = new Dictionary<Component, string>();
        static readonly Dictionary<Component, string> s_ShownTexts = new Dictionary<Component, string>();
        static readonly List<Component> s_TextOrder = new List<Component>();
        static int s_Deferring;
        static int s_PendingScene = -1;
        static AsyncOperation s_PendingSceneOperation;
        static bool s_QuitRequested;

        public static float FrameStep = 1f / 30f;
        public static bool EchoLog = true;
        public static bool HasQuit { get; private set; }
        public static int ActiveSceneIndex { get; private set; }

        // The folder of data asset files (<TypeName>.json / <asset name>.json), see Serializer.cs.
        public static string DataFolder
        {
            get { return Serializer.DataFolder; }
            set { Serializer.s_DataFolder = value; }
        }

        public static bool DebugBuild
        {
            get { return Application.s_IsDebugBuild; }
            set { Application.s_IsDebugBuild = value; }
        }

        public static string Version
        {
            get { return Application.s_Version; }
            set { Application.s_Version = value; }
        }

        // Coroutines not yet ended (a scene that runs its work in one has not finished it).
        public static int CoroutineCount { get { return s_Coroutines.Count; } }

        // Seeds UnityEngine.Random, so a run can be repeated.
        public static void Seed(int seed) { Random.s_Random = new System.Random(seed); }

        public static void AddScene(string name, Action build)
        {
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name) { return s_Scenes.FindIndex(s => s.Key == name); }
        internal static string SceneName(int index) { return index >= 0 && index < s_Scenes.Count ? s_Scenes[index].Key : ""; }

        public static void LoadScene(string name)
        {
            var index = SceneIndex(name);
            if (index < 0)
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            LoadScene(index);
        }

        public static void LoadScene(int index)
        {
            if (index < 0 || index >= s_Scenes.Count)
                throw new ArgumentException("Scene with build index " + index + " is not registered.");
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null) && !go.m_IsPrefab && !go.m_DontDestroyOnLoad && !go.m_Destroyed)
                    ScheduleDestroy(go);
            }
            FlushDestroy();
            ActiveSceneIndex = index;
            Deferred(s_Scenes[index].Value);
            SceneManagement.SceneManager.RaiseSceneLoaded(index);
        }

        // Runs build with Awake/OnEnable held back until it returns, as a scene's objects all exist
        // before any of them wakes.
        public static void Deferred(Action build)
        {
            s_Deferring++;
            try
            {
                build();
            }
            finally
            {
                s_Deferring--;
            }
            if (s_Deferring == 0)
            {
                // A scene's inactive objects hold their references too, before they ever wake.
                foreach (var go in GameObject.s_All.ToArray())
                {
                    foreach (var behaviour in go.GetComponents<MonoBehaviour>())
                    {
                        if (!behaviour.m_Awoken && !go.activeInHierarchy)
                            Serializer.FillUnset(behaviour);
                    }
                }
                while (s_PendingActivation.Count > 0)
                {
                    var pending = s_PendingActivation.ToArray();
                    s_PendingActivation.Clear();
                    foreach (var item in pending)
                    {
                        var go = item as GameObject;
                        if (go != null)
                            Activate(go);
                        else
                            Activate((Component)item);
                    }
                }
            }
        }

        internal static void RequestSceneLoad(int index) { RequestSceneLoad(index, null); }

        internal static void RequestSceneLoad(int index, AsyncOperation operation)
        {
            if (index < 0 || index >= s_Scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not registered.");
                return;
            }
            s_PendingScene = index;
            s_PendingSceneOperation = operation;
        }

        public static void Run(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (var i = 0; i < frames && !HasQuit; i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            if (HasQuit)
                return;
            Time.Advance(FrameStep);
            Input.NextFrame();
            foreach (var behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Started && behaviour.m_Awoken && !behaviour.m_Destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            ResumeCoroutines(false);
            RunTimers();
            SendToStarted("LateUpdate");
            ResumeCoroutines(true);
            // Objects destroyed during the frame are still alive for the WaitForEndOfFrame
            // coroutines resumed above. Unity removes them after the Update loop and before
            // rendering, so there they are already gone at end of frame.
            FlushDestroy();
            if (s_PendingScene >= 0 && (s_PendingSceneOperation == null || s_PendingSceneOperation.allowSceneActivation))
            {
                var index = s_PendingScene;
                var operation = s_PendingSceneOperation;
                s_PendingScene = -1;
                s_PendingSceneOperation = null;
                LoadScene(index);
                if (operation != null)
                    operation.Complete();
            }
            if (s_QuitRequested)
                ApplicationQuit();
        }

        static void SendToStarted(string message)
        {
            foreach (var behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && !behaviour.m_Destroyed && behaviour.isActiveAndEnabled)
                    Send(behaviour, message);
            }
        }

        public static int SendMessage(string objectName, string methodName, string argument)
        {
            return SendMessage(GameObject.s_All.FirstOrDefault(g => g.name == objectName && g.activeInHierarchy), methodName, argument);
        }

        public static int SendMessage(GameObject go, string methodName, string argument)
        {
            if (go == null || !go.activeInHierarchy)
                return 0;
            var called = 0;
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                var method = FindMethod(behaviour.GetType(), methodName, argument == null ? 0 : 1, true);
                if (method == null && argument == null)
                    method = FindMethod(behaviour.GetType(), methodName, 1, true);
                if (method == null)
                    continue;
                var parameters = method.GetParameters();
                var args = parameters.Length == 0 ? new object[0] : new[] { Convert(argument, parameters[0].ParameterType) };
                Call(behaviour, method, args);
                called++;
            }
            FlushDestroy();
            return called;
        }

        static object Convert(string argument, Type type)
        {
            if (argument == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.Parse(type, argument, true);
            if (type == typeof(string) || type == typeof(object))
                return argument;
            // An object argument, as a button's listener holds one: the object of that name.
            if (typeof(Object).IsAssignableFrom(type))
            {
                var named = GameObject.s_All.Where(g => g.name == argument && !g.m_IsPrefab).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
                return named == null || type == typeof(GameObject) ? named : (object)named.GetComponent(type);
            }
            return System.Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void Tap(Vector2 position) { Input.Tap(position); }

        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        // Sends OnApplicationQuit, then destroys everything, as the player does when it closes.
        public static void ApplicationQuit()
        {
            if (HasQuit)
                return;
            Broadcast("OnApplicationQuit", null);
            HasQuit = true;
            DestroyAll();
        }

        internal static void Quit() { s_QuitRequested = true; }

        static void Broadcast(string message, object argument)
        {
            foreach (var behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, message, argument);
            }
            FlushDestroy();
        }

        public static List<string> TakeLog()
        {
            var lines = new List<string>(s_Log);
            s_Log.Clear();
            return lines;
        }

        internal static void AddLog(LogType type, string message, string stackTrace)
        {
            var line = type == LogType.Log ? message : type + ": " + message;
            s_Log.Add(line);
            if (!EchoLog)
                return;
            if (type == LogType.Log)
                Console.WriteLine(line);
            else
                Console.Error.WriteLine(type == LogType.Exception ? line + "\n" + stackTrace : line);
        }

        public static void ReportText(Component source, string text)
        {
            if (!s_Texts.ContainsKey(source))
                s_TextOrder.Add(source);
            s_Texts[source] = text ?? "";
        }

        // "name: text" for each text shown whose value changed since last asked.
        public static List<string> TakeChangedTexts()
        {
            var changed = new List<string>();
            foreach (var source in s_TextOrder.ToArray())
            {
                if (source.m_Destroyed)
                {
                    s_TextOrder.Remove(source);
                    s_Texts.Remove(source);
                    s_ShownTexts.Remove(source);
                    continue;
                }
                string shown;
                var text = s_Texts[source];
                if (!source.gameObject.activeInHierarchy || (s_ShownTexts.TryGetValue(source, out shown) && shown == text))
                    continue;
                s_ShownTexts[source] = text;
                var parent = source.transform.parent;
                changed.Add((ReferenceEquals(parent, null) ? "" : parent.name + "/") + source.name + ": " + text);
            }
            return changed;
        }

        public static void Reset()
        {
            DestroyAll();
            s_Coroutines.Clear();
            s_Timers.Clear();
            s_Log.Clear();
            s_Texts.Clear();
            s_ShownTexts.Clear();
            s_TextOrder.Clear();
            s_PendingScene = -1;
            s_QuitRequested = false;
            HasQuit = false;
            ActiveSceneIndex = 0;
            Time.s_Time = Time.s_RealTime = Time.s_DeltaTime = Time.s_UnscaledDeltaTime = 0f;
            Time.s_FrameCount = 0;
            Time.timeScale = 1f;
            Serializer.ClearAssets();
        }

        static void DestroyAll()
        {
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null))
                    ScheduleDestroy(go);
            }
            FlushDestroy();
        }

        // --- object life ---

        internal static void Activate(GameObject go)
        {
            if (s_Deferring > 0)
            {
                s_PendingActivation.Add(go);
                return;
            }
            if (!go.activeInHierarchy)
                return;
            foreach (var component in go.m_Components.ToArray())
                Activate(component);
            foreach (var child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                    Activate(child.gameObject);
            }
        }

        internal static void Activate(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null)
                return;
            if (s_Deferring > 0)
            {
                s_PendingActivation.Add(component);
                return;
            }
            if (behaviour.m_Destroyed || !behaviour.gameObject.activeInHierarchy)
                return;
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                s_Behaviours.Add(behaviour);
                Serializer.FillUnset(behaviour);
                Send(behaviour, "Awake");
                if (behaviour.m_Destroyed || !behaviour.gameObject.activeInHierarchy)
                    return;
            }
            if (behaviour.enabled && !behaviour.m_OnEnableSent)
            {
                behaviour.m_OnEnableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var component in go.m_Components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour == null)
                    continue;
                StopCoroutines(behaviour, c => true);
                Disable(behaviour);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                Deactivate(child.gameObject);
        }

        internal static void Disable(Behaviour behaviour)
        {
            var mono = behaviour as MonoBehaviour;
            if (mono == null || !mono.m_OnEnableSent)
                return;
            mono.m_OnEnableSent = false;
            Send(mono, "OnDisable");
        }

        // Unity sends Awake and OnEnable to a ScriptableObject when it is created or loaded.
        internal static void AwakeAsset(ScriptableObject asset)
        {
            Send(asset, "Awake");
            Send(asset, "OnEnable");
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj))
                s_PendingDestroy.Add(obj);
        }

        static void FlushDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var obj in pending)
                    DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                DestroyTree(go);
                var parent = go.transform.parent;
                if (!ReferenceEquals(parent, null))
                    parent.m_Children.Remove(go.transform);
                return;
            }
            var component = obj as Component;
            // Destroying a Transform silently does nothing here; Unity refuses it as well but logs
            // an error.
            if (component is Transform)
                return;
            if (component != null)
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    StopCoroutines(behaviour, c => true);
                    Disable(behaviour);
                    if (behaviour.m_Awoken)
                        Send(behaviour, "OnDestroy");
                    s_Behaviours.Remove(behaviour);
                }
                component.m_Destroyed = true;
                component.gameObject.Detach(component);
                return;
            }
            // A ScriptableObject gets only OnDestroy here, where Unity sends it OnDisable first.
            if (obj is ScriptableObject)
                Send(obj, "OnDestroy");
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var component in go.m_Components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    if (behaviour.m_Awoken)
                        Send(behaviour, "OnDestroy");
                    s_Behaviours.Remove(behaviour);
                }
                component.m_Destroyed = true;
            }
            foreach (var child in go.transform.m_Children.ToArray())
                DestroyTree(child.gameObject);
            go.m_Destroyed = true;
            GameObject.s_All.Remove(go);
        }

        // --- messages ---

        static void Send(Object target, string message) { Send(target, message, null); }

        static void Send(Object target, string message, object argument)
        {
            var method = FindMethod(target.GetType(), message, 0, false);
            object[] args = null;
            if (method == null && argument != null)
            {
                method = FindMethod(target.GetType(), message, 1, false);
                args = new[] { argument };
            }
            if (method != null)
                Call(target, method, args);
        }

        static void Call(Object target, MethodInfo method, object[] args)
        {
            try
            {
                var result = method.Invoke(target, args);
                var routine = result as IEnumerator;
                var behaviour = target as MonoBehaviour;
                // Here any method called on a MonoBehaviour that returns an IEnumerator runs as a
                // coroutine, including Awake, Update and button calls. Unity runs only Start and
                // some event messages that way, and a button's call drops the enumerator.
                if (routine != null && behaviour != null)
                    StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
        }

        // The most derived method of that name and parameter count, private ones included; a button
        // (publicOnly) reaches only public ones.
        static MethodInfo FindMethod(Type type, string name, int parameterCount, bool publicOnly)
        {
            var key = (type, name, parameterCount, publicOnly);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (publicOnly ? 0 : BindingFlags.NonPublic);
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
            s_Methods[key] = found;
            return found;
        }

        // Runs action in the first frame at least seconds (game time) from now.
        internal static void After(float seconds, Action action)
        {
            s_Timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        static void RunTimers()
        {
            foreach (var timer in s_Timers.ToArray())
            {
                if (timer.Key > Time.time)
                    continue;
                s_Timers.Remove(timer);
                try
                {
                    timer.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Calls the method (any access, no parameter) on each script of the object, as an animation
        // event does.
        internal static void SendToObject(GameObject go, string methodName)
        {
            foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            {
                var method = FindMethod(behaviour.GetType(), methodName, 0, false);
                if (method != null)
                    Call(behaviour, method, null);
            }
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, null);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Owner == (object)owner && match(coroutine))
                    Finish(coroutine);
            }
        }

        static void Finish(Coroutine coroutine)
        {
            coroutine.m_Done = true;
            coroutine.m_Stack.Clear();
            s_Coroutines.Remove(coroutine);
        }

        // Runs the coroutine up to what it waits on next.
        static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                if (coroutine.m_Stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                var top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, coroutine.m_Owner);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.m_Done)
                    return;
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                coroutine.m_Waiting = yielded;
                coroutine.m_YieldFrame = Time.frameCount;
                var seconds = yielded as WaitForSeconds;
                if (seconds != null)
                    coroutine.m_ResumeTime = Time.time + seconds.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine coroutine, bool endOfFrame)
        {
            var waiting = coroutine.m_Waiting;
            if (waiting is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount <= coroutine.m_YieldFrame)
                return false;
            if (waiting is WaitForSeconds)
                return Time.time >= coroutine.m_ResumeTime;
            var other = waiting as Coroutine;
            if (other != null)
                return other.m_Done;
            var operation = waiting as AsyncOperation;
            if (operation != null)
                return operation.isDone;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                    continue;
                if (coroutine.m_Owner.m_Destroyed)
                {
                    Finish(coroutine);
                    continue;
                }
                if (!Ready(coroutine, endOfFrame))
                    continue;
                coroutine.m_Waiting = null;
                Step(coroutine);
            }
        }
    }
}
