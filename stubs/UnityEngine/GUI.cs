// Stand-in for the Unity engine, written for this project: immediate-mode GUI and UI text.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        LowerRight,
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
            name = "";
            normal = new GUIStyleState();
        }

        public string name { get; set; }

        public GUIStyleState normal { get; set; }

        public TextAnchor alignment { get; set; }

        /// <summary>
        /// The engine looks the style up by name in the editor's skin; the stand-in keeps the name.
        /// </summary>
        public static implicit operator GUIStyle(string str)
        {
            return new GUIStyle { name = str };
        }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>
    /// The stand-in's screen is the console: a label is drawn as a line naming where it sits.
    /// </summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            System.Console.WriteLine("[GUI.Label " + style.alignment + " of " + position.width + "x" + position.height + "] " + text);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
