// Part of the stand-in for the Unity engine: Application (a desktop player), Debug, Resources and the Java bridge.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public enum RuntimePlatform {
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string version {
            get {
                Assembly entry = Assembly.GetEntryAssembly();
                Version v = entry != null ? entry.GetName().Version : null;
                return v != null ? v.ToString() : "0";
            }
        }

        // The host decides what happens to the process.
        public static void Quit() { }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { Console.Error.WriteLine("Error: " + message + " (" + context + ")"); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host API: what Resources.Load returns for this path (nothing is registered by default).
        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static Object Load(string path, Type systemTypeInstance) {
            Object asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object {
            return (T)Load(path, typeof(T));
        }

        // Host API: how many times unused assets were unloaded.
        public static int unloadCount;

        // Only what the host registered is held as assets; unused memory is given back to the system.
        public static AsyncOperation UnloadUnusedAssets() {
            unloadCount++;
            GC.Collect();
            return new AsyncOperation();
        }
    }

    // As on a desktop build: there is no Java side, so calls do nothing and answer the default.
    public class AndroidJavaObject {
        public void Call(string methodName) { }
        public T Call<T>(string methodName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) { }
        public T CallStatic<T>(string methodName) { return default(T); }
    }
}
