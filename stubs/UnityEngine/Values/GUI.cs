// Stand-in for Unity's immediate-mode GUI: UnityEngine.GUI, GUIStyle and GUIStyleState (the engine is not here); only what src/ calls.
// There is no screen to draw on: a label is drawn nowhere.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
