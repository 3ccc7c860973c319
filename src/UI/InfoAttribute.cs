using UnityEngine;

namespace ObdeNix.UI
{
    /// <summary>
    /// provide an info label in the property inspector.
    /// </summary>
    public class InfoAttribute : LabelAttributeBase
    {
        public InfoAttribute(GUIContent content)
        {
            m_Content = content;
            // Info labels use the "CN Message" editor style in place of the default mini label.
            m_Style = "CN Message";
        }

        public InfoAttribute(string text)
        {
            m_Content = new GUIContent(text);
            m_Style = "CN Message";
        }
    }
}
