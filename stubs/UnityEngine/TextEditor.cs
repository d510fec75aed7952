// Stand-in for the Unity 4 engine: TextEditor, as used to read the system clipboard (Paste puts
// the clipboard's text in content). The host sets the clipboard.
namespace UnityEngine
{
    public partial class TextEditor
    {
        public static string clipboard = string.Empty;

        public GUIContent content = new GUIContent();

        public bool Paste()
        {
            content.text = clipboard;
            return !string.IsNullOrEmpty(clipboard);
        }
    }

    public partial class GUIContent
    {
        public string text = string.Empty;
    }
}
