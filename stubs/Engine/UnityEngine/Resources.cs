// Stand-in of the game engine (UnityEngine): Resources, answering from the assets the host registers by path.
using System;
using System.Collections.Generic;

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
        public static Object[] FindObjectsOfTypeAll(Type type) => Scene.FindArray(type, true);
    }
}
