using UnityEngine;

namespace ObdeNix.UI
{
    /// <summary>
    /// provide an error label in the property inspector.
    /// </summary>
    public class ErrorAttribute : LabelAttributeBase
    {
        public ErrorAttribute(GUIContent content)
        {
            m_Content = content;
            // Error labels use the "CN StatusError" style in place of the default mini label.
            m_Style = "CN StatusError";
        }

        public ErrorAttribute(string text)
        {
            m_Content = new GUIContent(text);
            m_Style = "CN StatusError";
        }
    }
}
