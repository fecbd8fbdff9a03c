// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin): it draws nothing. A button reports a press only when
// the host says so (Host.guiPress).
namespace UnityEngine
{
    public static class GUI
    {
        internal static string press;

        static GUI() { Host.onReset += Reset; }

        static void Reset()
        {
            press = null;
            enabled = true;
            skin = null;
        }

        /// <summary>While false, buttons cannot be pressed.</summary>
        public static bool enabled { get; set; } = true;
        public static GUISkin skin { get; set; }

        public static void Box(Rect position, string text) { }

        /// <summary>True, once, for the enabled button whose text the host set in Host.guiPress.</summary>
        public static bool Button(Rect position, string text)
        {
            if (!enabled || press == null || press != text) return false;
            press = null;
            Host.Log("GUI button pressed: " + text);
            return true;
        }
    }

    public class GUISkin : ScriptableObject { }

    public static partial class Host
    {
        /// <summary>The text of the GUI button to press: the next enabled GUI.Button with that text returns true and clears it.</summary>
        public static string guiPress { get { return GUI.press; } set { GUI.press = value; } }
    }
}
