// Stand-in of the game engine (UnityEngine): immediate-mode GUI, plain (nothing is drawn, no button is pressed); TextEditor copies to a clipboard kept in memory.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text) { }
        public static bool Button(string text) => false;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public GUIContent content = new GUIContent("");
        bool all;
        public void SelectAll() => all = true;
        public void Copy() { if (all) GUIUtility.systemCopyBuffer = content.text; }
    }
}
