// Stand-in of the game engine (UnityEngine): Resources, answering from the assets the host registers by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The host registers its assets; a GameObject becomes a prefab (kept out of the scene).
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go.prefab) EngineHost.Prefab(go);
            assets[path] = asset;
        }
        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => assets.TryGetValue(path, out var a) && a ? a : null;
        public static Object Load(string path, Type type) { var a = Load(path); return a != null && type.IsInstanceOfType(a) ? a : null; }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object[] FindObjectsOfTypeAll(Type type) => Scene.Find(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Scene.Find(typeof(T), true).Cast<T>().ToArray();
    }
}
