using UnityEngine;

namespace ObdeNix.UI
{
    /// <summary>
    /// provide a warning label in the property inspector.
    /// </summary>
    public class WarningAttribute : LabelAttributeBase
    {
        public WarningAttribute(GUIContent content)
        {
            m_Content = content;
            // Warning labels use the "CN StatusWarn" style in place of the default mini label.
            m_Style = "CN StatusWarn";
        }

        public WarningAttribute(string text)
        {
            m_Content = new GUIContent(text);
            m_Style = "CN StatusWarn";
        }
    }
}
