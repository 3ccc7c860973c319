using System.Linq;
using UnityEngine;

namespace ObdeNix.Spawning
{
    /// <summary>
    /// Abstract component that provides basic functionality for spawnables.
    /// </summary>
    public abstract class SpawnerBase : MonoBehaviour
    {
        public SpawnBank m_SpawnBank;
        public bool m_InheritPrefabTransform = false;

        private GameObject m_SpawnedObject = null;

        /// <summary>
        /// Gets the object last spawned by this component.
        /// </summary>
        public GameObject SpawnedObject { get { return m_SpawnedObject; } }

        /// <summary>
        /// Spawns an object from the spawnable bank.
        /// </summary>
        public virtual bool Spawn()
        {
            return false;
        }         

        /// <summary>
        /// OnUnspawn runs before Destroy so overrides can still reach the spawned object.
        /// </summary>
        public virtual void Unspawn()
        {
            if (m_SpawnedObject != null)
            {
                OnUnspawn();

                Destroy(m_SpawnedObject);
                m_SpawnedObject = null;
            }
        }


        /// <summary>
        /// Spawns from the spawnable bank, choosing a specific item by key.
        /// </summary>
        public bool SpawnByKey(string key)
        {
            // The previous object is always unspawned first, even when the bank is missing and
            // nothing new spawns.
            PreSpawnInternal();
  
            // With no bank PostSpawn is skipped, so PreSpawn can run without a matching PostSpawn.
            if (m_SpawnBank == null)
                return false;

            // Parented to this object, so the spawned object also takes this object's layer.
            m_SpawnedObject = m_SpawnBank.Spawn(key, gameObject, m_InheritPrefabTransform);

            PostSpawnInternal();

            // False when the key, group or prefab yields nothing; PostSpawn still ran.
            return m_SpawnedObject != null;
        }

        /// <summary>
        /// Spawns from the spawnable bank, choosing a random item.
        /// </summary>
        public bool SpawnRandom()
        {
            return SpawnByGroup(-1);
        }

        /// <summary>
        /// Spawns from the spawnable bank, choosing a random item from a specified group.
        /// </summary>
        public bool SpawnByGroup(int grp)
        {
            PreSpawnInternal();

            if (m_SpawnBank == null)
                return false;

            m_SpawnedObject = m_SpawnBank.SpawnRandom(grp, gameObject, m_InheritPrefabTransform);

            PostSpawnInternal();

            return m_SpawnedObject != null;
        }          

        private void PreSpawnInternal()
        {
            Unspawn();
            PreSpawn();
        }

        private void PostSpawnInternal()
        {
            PostSpawn();
        }

        protected virtual void OnUnspawn()
        {            
        }

        protected virtual void PreSpawn()
        {            
        }

        protected virtual void PostSpawn()
        {
        }

 
    }
}
