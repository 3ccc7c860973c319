using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObdeNix.Spawning
{
    /// <summary>
    /// Stores a set of prefab game-objects that can be instantiated in the game.
    /// </summary>
    [AddComponentMenu("ObdeNix/Spawn Bank")]
    public class SpawnBank : MonoBehaviour
    {
        /// <summary>
        /// Spawns a random prefab from this bank.
        /// </summary>
        public GameObject SpawnRandom(int grp)
        {
            return SpawnRandom(grp, null, false);
        }

        /// <summary>
        /// Spawns a random prefab from this bank, and assigns it to the 
        /// specified parent game-object.
        /// </summary>
        public GameObject SpawnRandom(int grp, GameObject parentObj)
        {
            return SpawnRandom(grp, parentObj, false);
        }

        /// <summary>
        /// Spawns a random prefab from this bank, and assigns it to the 
        /// specified parent game-object.
        /// </summary>
        public GameObject SpawnRandom(int grp, GameObject parentObj, bool inheritPrefabTransform)
        {
            // An empty table returns null, never throwing from Random.Range or ElementAt.
            if (m_SpawnTable.Count == 0)
                return null;

            // Any negative group means pick from the whole table regardless of GroupID.
            if (grp < 0)
            {
                var randomId = UnityEngine.Random.Range(0, m_SpawnTable.Count);
                // The picked entry's Prefab may be null; DoSpawn then returns null.
                return DoSpawn(m_SpawnTable.ElementAt(randomId).Prefab, parentObj, inheritPrefabTransform);
            }

            // Only entries with exactly this GroupID; none found returns null.
            SpawnBankData[] validPrefabs = m_SpawnTable.Where(s => s.GroupID == grp).ToArray();

            if (validPrefabs.Length == 0)
                return null;

            var r = UnityEngine.Random.Range(0, validPrefabs.Length);
            return DoSpawn(validPrefabs[r].Prefab, parentObj, inheritPrefabTransform);
        }


        /// <summary>
        /// Spawns the prefab with the specified key.
        /// </summary>
        public GameObject Spawn(string key)
        {            
            return Spawn(key, null, false);
        }

        /// <summary>
        /// Spawns the prefab with the specified key, and assigns it to the
        /// specified parent game-object.
        /// </summary>
        public GameObject Spawn(string key, GameObject parentObj)
        {
            return Spawn(key, parentObj, false);
        }

        /// <summary>
        /// Spawns the prefab with the specified key, and assigns it to the
        /// specified parent game-object.
        /// </summary>
        public GameObject Spawn(string key, GameObject parentObj, bool inheritPrefabTransform)
        {
            if (m_SpawnTable.Count == 0)
                return null;

            // SingleOrDefault throws InvalidOperationException if two entries share the key; no
            // match returns null.
            SpawnBankData entry = m_SpawnTable.SingleOrDefault(s => s.Key == key);

            if (entry == null)
                return null;

            if (entry.Prefab == null)
                return null;

            return DoSpawn(entry.Prefab, parentObj, inheritPrefabTransform);
        }

        private GameObject DoSpawn(GameObject prefabObj, GameObject parentObj, bool inheritPrefabTransform)
        {
            if (prefabObj == null)
                return null;

            // Instantiate copies the prefab; the transform is then reset relative to the parent.
            GameObject newObj = GameObject.Instantiate(prefabObj) as GameObject;

            if (newObj != null)
            {
                Transform xform = newObj.transform;

                if (parentObj != null)
                {
                    xform.parent = parentObj.transform;
                    // The spawned hierarchy takes the parent's layer, so it renders and collides
                    // like its new owner.
                    SetLayerRecursively(newObj.transform, parentObj.layer);
                }

                // Either keep the prefab's own local position and rotation or snap to the parent's
                // origin; scale is always copied from the prefab.
                if (inheritPrefabTransform)
                {
                    xform.localPosition = prefabObj.transform.localPosition;
                    xform.localRotation = prefabObj.transform.localRotation;
                }
                else
                {
                    xform.localPosition = Vector3.zero;
                    xform.localRotation = Quaternion.identity;
                }
                xform.localScale = prefabObj.transform.localScale;
            }
            
            return newObj;
        }

        private static void SetLayerRecursively(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            for (int i = 0; i < t.childCount; i++)
            {
                SetLayerRecursively(t.GetChild(i), layer);
            }
        }

        /// <summary>
        /// Provides a thin wrapper around spawnable prefabs.
        /// </summary>
        [System.Serializable]
        public class SpawnBankData
        {
            public GameObject Prefab;
            public string Key = "";
            /// <summary>
            /// -1 keeps an entry out of every non-negative group search; it can still be picked by
            /// a random spawn with a negative group.
            /// </summary>
            public int GroupID = -1;
        }   

        /// <summary>
        /// The set of spawn-able game objects.
        /// </summary>
        public List<SpawnBankData> m_SpawnTable = new List<SpawnBankData>();
    }    
}
