using System;

using ObdeNix;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ObdeNix
{
    /// <summary>
    /// Provides several utility methods to make working within the Unity engine a little easier.
    /// </summary>
    public static class UnityHelper
    {
        /// <summary>
        /// Recursively sets the layer of a given game-object and all child game-objects.
        /// </summary>
        public static void SetLayerRecursive(Transform root, int layer)
        {
            // Children are set before the root; the result is the same since every node gets the
            // same layer.
            for (int i = 0; i < root.childCount; i++)
            {
                SetLayerRecursive(root.GetChild(i), layer);
            }

            root.gameObject.layer = layer;
        }

        /// <summary>
        /// Destroys a Unity object, taking in to account whether or not the game is in play mode.
        /// If the game is in play mode, <see cref="Object.Destroy(Object)"/> will be invoked; 
        /// otherwise <see cref="Object.DestroyImmediate(Object)"/> will be used.
        /// </summary>        
        public static void SmartDestroy<T>(ref T obj) where T : Object
        {
            // Unity's overloaded null check also skips objects that are already destroyed.
            if (obj != null)
            {
                // Destroy is deferred and only allowed in play mode; outside play mode
                // DestroyImmediate is needed.
                if (Application.isPlaying)
                    Object.Destroy(obj);
                else
                    Object.DestroyImmediate(obj);

                // Clears the caller's reference through ref so it cannot keep pointing at the
                // destroyed object.
                obj = null;
            }
        }
    }
}
