/*
 * Destroys every object in its list when this component is destroyed, in play mode and, through
 * ExecuteInEditMode, in the editor as well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdeNix
{
    [ExecuteInEditMode]
    public class AutoCleanup : MonoBehaviour
    {
        [HideInInspector] public List<Object> objects = new List<Object>();

        public void OnDestroy()
        {
            int numObjects = objects.Count;
            // Object.Destroy is deferred and only usable while playing, so edit mode needs
            // DestroyImmediate.
            if (Application.isPlaying == true)
            {
                for (int i = 0; i < numObjects; ++i)
                    Object.Destroy(objects[i]);
            }
            else
            {
                for (int i = 0; i < numObjects; ++i)
                    Object.DestroyImmediate(objects[i]);
            }
            objects.Clear();
        }
    }
}
