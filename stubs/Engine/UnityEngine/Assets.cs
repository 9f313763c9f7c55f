// Stand-in of the game engine (UnityEngine): TextAsset, a text asset made from its text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset(string text) { _text = text ?? ""; }
        public TextAsset() : this("") { }
        public string text => _text;
        public override string ToString() => _text;
    }
}
