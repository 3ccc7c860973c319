using UnityEngine;

namespace ObdeNix.UI
{
    /// <summary>
    /// Base class for unity label attributes
    /// </summary>
    public abstract class LabelAttributeBase : PropertyAttribute
    {
        public GUIContent m_Content;
        /// <summary>
        /// The string is converted implicitly to a GUIStyle looked up by name in the editor skin.
        /// </summary>
        public GUIStyle m_Style = "minilabel";
    }
}
