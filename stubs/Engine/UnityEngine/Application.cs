// Stand-in of the game engine (UnityEngine): Application, levels loaded from the scene registry the host fills; browser and platform calls only logged.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static bool isWebPlayer => false;
        /// <summary>
        /// This is always true here, while Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string absoluteURL => "";
        public static string srcValue => "";

        public static void LoadLevel(string name) => Scene.Load(name, false, null);
        public static void LoadLevel(int index) => Scene.Load(Scene.NameOf(index), false, null);
        public static void LoadLevelAdditive(string name) => Scene.Load(name, true, null);
        public static AsyncOperation LoadLevelAsync(string name) => Scene.Load(name, false, new AsyncOperation());
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Scene.Load(name, true, new AsyncOperation());
        public static bool CanStreamedLevelBeLoaded(string name) => Scene.scenes.ContainsKey(name);
        public static float GetStreamProgressForLevel(string name) => CanStreamedLevelBeLoaded(name) ? 1f : 0f;

        public static void ExternalCall(string functionName, params object[] args) =>
            Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
        public static void ExternalEval(string script) => Debug.Log("Application.ExternalEval " + script);
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }
}
