using ObdeNix;
using UnityEngine;
using ObdeNix.UI;
using System;

namespace ObdeNix.Colorization
{
    /// <summary>
	/// Simple array of colors with a name.
    /// </summary>
    public class Palette : ScriptableObject
    {
        public string m_PaletteName;
        public Color32[] m_Colors;

        /// <summary>
        /// No bounds check of its own; an index outside m_Colors throws as the array does.
        /// </summary>
        public Color32 this[int index]
        {
            get { return m_Colors[index]; }
        }
    }

    /// <summary>
    /// A set of Palettes with the same amount of colors
    /// </summary>
    [Serializable]
    public class PaletteSet
    {
        /// <summary>
        /// Array of palettes with the same color count
        /// </summary>
        [SerializeField]
        protected Palette[] m_Pallets;

        /// <summary>
        /// Palettes are meant to share one color count so the same color index works on any of
        /// them.
        /// </summary>
        public Palette this[int index]
        {
            get { return m_Pallets[index]; }
        }
    }

}
