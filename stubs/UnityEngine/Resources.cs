// Stand-in for the Unity engine, written for this project: assets loaded from the Resources folder.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }

        internal TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>
    /// Assets are the files of a Resources folder beside the built program; the stand-in's only
    /// asset kind is the TextAsset, found by its path without the extension.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) == false || Directory.Exists(folder) == false)
                return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }

        /// <summary>
        /// The unloaded asset is destroyed, so it compares equal to null.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            Object.DestroyImmediate(assetToUnload);
        }
    }
}
