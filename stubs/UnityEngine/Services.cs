// Stand-in for Unity's static services: time, log, PlayerPrefs (in memory), input and screen
// (set by the host), resources and levels (registered by the host), yield instructions,
// attributes, and the Android bridge (logs each call, returns defaults).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, while in Unity it is true only in the editor and in
        /// development builds, so branches for release builds never run under this stub.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        static void Write(string level, object message)
        {
            string line = level + message;
            Host.log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// This is internal here, while Unity's Debug.LogException is public.
        /// </summary>
        internal static void LogException(Exception e) { Write("Exception: ", e); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T fallback)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, C, E, H, Q, R, S, T, W }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Input for the current frame, as the host sets it; keys pressed last one frame.</summary>
    public static class Input
    {
        static List<KeyCode> s_keysUp = new List<KeyCode>();
        static bool s_anyKeyDown;

        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown { get { return s_anyKeyDown; } }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
        /// <summary>No mouse on the device: touches are the input.</summary>
        public static bool GetMouseButton(int button) { return false; }

        /// <summary>Host: a key released in the next frame (it is also "any key down" then).</summary>
        public static void PressKey(KeyCode key) { s_keysUp.Add(key); s_anyKeyDown = true; }

        internal static void EndFrame() { s_keysUp.Clear(); s_anyKeyDown = false; }

        internal static void Reset() { EndFrame(); touches = new Touch[0]; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Engine.assets.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class Application
    {
        internal static string loadedLevelName = string.Empty;

        public static void LoadLevel(string name) { Engine.Load(name, false, null); }
        public static void LoadLevelAdditive(string name) { Engine.Load(name, true, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.Load(name, false, op);
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.Load(name, true, op);
            return op;
        }
    }

    public class YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        static List<AsyncOperation> s_pending = new List<AsyncOperation>();
        internal string level;
        public bool isDone { get; private set; }

        internal AsyncOperation() { s_pending.Add(this); }

        internal static void Finished(string name)
        {
            foreach (AsyncOperation op in s_pending.FindAll(o => o.level == name)) op.isDone = true;
            s_pending.RemoveAll(o => o.isDone);
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored and AddComponent never adds it, while Unity adds the required
        /// component when the component that requires it is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public struct jvalue
    {
        public object value;
    }

    /// <summary>Stands in for the phone's Java side: logs each call and returns default values.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal static List<string> calls = new List<string>();
        protected string m_className;
        string m_description;

        protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            m_description = Record("new", args);
        }

        string Record(string method, object[] args)
        {
            string line = m_className + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")";
            Log(line);
            return line;
        }

        public override string ToString() { return m_description ?? m_className; }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Default<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record(fieldName, null);
            return Default<FieldType>(fieldName);
        }

        T Default<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { m_className = m_className + "." + member };
            return default(T);
        }

        /// <summary>
        /// Both return zero here, while Unity returns the underlying JNI class and object
        /// references; JNI calls made with them only log here.
        /// </summary>
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        /// <summary>
        /// This releases nothing, while Unity's Dispose frees the Java-side reference.
        /// </summary>
        public void Dispose() { }

        internal static void Log(string line)
        {
            calls.Add(line);
            Debug.Log("[Android] " + line);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { m_className = className; }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            AndroidJavaObject.Log("JNI.CallObjectMethod(" + string.Join(", ", Array.ConvertAll(args, a => a.value == null ? "null" : a.value.ToString())) + ")");
            return IntPtr.Zero;
        }
    }

    public static class AndroidJNIHelper
    {
        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return Array.ConvertAll(args, a => new jvalue { value = a });
        }

        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            AndroidJavaObject.Log("JNI.GetMethodID(" + methodName + ", " + signature + ")");
            return IntPtr.Zero;
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
