// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle): draws nothing, text controls return their text.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static string TextArea(Rect position, string text, GUIStyle style) => text;
    }
}
