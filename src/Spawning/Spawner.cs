using ObdeNix.UI;
using UnityEngine;

namespace ObdeNix.Spawning
{
    /// <summary>
    /// Basic concrete spawning scheme provided out of the box in this component.
    /// <para>Uses 1:1 Key and Group ID mappings.</para>
    /// </summary>
    [AddComponentMenu("ObdeNix/Basic Spawner")]
    public class Spawner : SpawnerBase
    {
        public bool m_AutoSpawn = false;
        public string m_SpawnerKey = "";
        public int m_SpawnerGroup = -1;


        // Use the keyed spawn first, then the group spawn if no key was specified.
        public override bool Spawn()
        {
            // A non-empty key wins; the group, default -1, meaning any entry, is used only when
            // the key is empty.
            if( m_SpawnerKey.Length > 0 )
            {
                return SpawnByKey(m_SpawnerKey);
            }

            return SpawnByGroup(m_SpawnerGroup);
        }

        /// <summary>
        /// Auto spawn happens once in Start, after all Awake calls, so the bank reference is
        /// already set.
        /// </summary>
        public void Start()
        {
            if (m_AutoSpawn)
            {
                Spawn();
            }            
        }
    }
}
