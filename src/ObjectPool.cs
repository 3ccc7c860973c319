/*
 * Creates a fixed set of inactive prefab clones in Init and hands them out through PullObject.
 * They come back through ReturnObject, or through Update once a given lifetime runs out, and
 * Deinit destroys them. Each clone sits either on the pooled stack while inactive or in the alive
 * list while active. It moves between the two and no clone is created after Init. Init must run
 * first: before it, PullObject returns null and Update does nothing, and Deinit sets both
 * collections back to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdeNix
{
	[System.Serializable]
	public class ObjectPool
	{
		public int maxAlivePerType = 10;
		public GameObject sourcePrefab;

		protected List<InstanceInfo> m_AliveInstances;
		protected Stack<GameObject> m_PooledInstances;

		public InstanceInfo[] instances
		{
			get { return m_AliveInstances.ToArray(); }
		}

		/// <summary>
		/// Returns null once the stack is empty, so at most maxAlivePerType objects are out at a
		/// time. Scale is reset to one, and the rotation falls back to the prefab's when none is
		/// given.
		/// </summary>
		public GameObject PullObject(Vector3 position, Quaternion? rotation = null, float? lifetime = null)
		{
			if (m_PooledInstances != null && m_PooledInstances.Count > 0)
			{
				var obj = m_PooledInstances.Pop();
				m_AliveInstances.Add(new InstanceInfo()
				{
					gameObject = obj,
					autoRemove = lifetime.HasValue,
					lifeRemaining = lifetime.HasValue ? lifetime.Value : 0.0f,
				});

				obj.transform.localPosition = position;
				obj.transform.localRotation = rotation.HasValue ? rotation.Value : sourcePrefab.transform.rotation;
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);

				return obj;
			}

			return null;
		}

		/// <summary>
		/// An object not in the alive list, including one already returned, is ignored, so it
		/// cannot be pushed onto the stack twice.
		/// </summary>
		public void ReturnObject(GameObject obj)
		{
			if (obj == null)
				throw new System.NullReferenceException();

			GameObject returned = null;
			for (int i = 0, cnt = m_AliveInstances.Count; i < cnt; ++i)
			{
				var instance = m_AliveInstances[i];
				if (instance.gameObject == obj)
				{
					returned = instance.gameObject;
					m_AliveInstances.RemoveAt(i);
					break;
				}
			}

			if (returned != null)
			{
				returned.SetActive(false);
				m_PooledInstances.Push(returned);
			}
		}

		public virtual void Init(Transform root, int layer = 0)
		{
			if (Application.isPlaying == false)
				return;

			if (sourcePrefab == null)
				return;

			m_AliveInstances = new List<InstanceInfo>(maxAlivePerType);
			m_PooledInstances = new Stack<GameObject>(maxAlivePerType);
			for (int i = 0, maxCnt = maxAlivePerType; i < maxCnt; ++i)
			{
				var clone = Object.Instantiate(sourcePrefab, Vector3.zero, Quaternion.identity) as GameObject;
				UnityHelper.SetLayerRecursive(clone.transform, layer);
				clone.name = "PoolObject_" + clone.name + "_" + i;

				clone.SetActive(false);
				clone.transform.parent = root;
				m_PooledInstances.Push(clone);
			}
		}

		public virtual void Deinit()
		{
			// Nothing to release when Init returned early or Deinit already ran.
			if (Application.isPlaying == false || m_AliveInstances == null)
				return;

			while (m_AliveInstances.Count > 0)
			{
				int lastIndex = (m_AliveInstances.Count - 1);
				var instanceInfo = m_AliveInstances[lastIndex];
				m_AliveInstances.RemoveAt(lastIndex);
				Object.Destroy(instanceInfo.gameObject);
			}

			while (m_PooledInstances.Count > 0)
			{
				var obj = m_PooledInstances.Pop();
				Object.Destroy(obj);
			}

			m_AliveInstances = null;
			m_PooledInstances = null;
		}

		public virtual void Update(float deltaTime)
		{
			if (m_AliveInstances != null)
			{
				List<GameObject> removeList = new List<GameObject>();
				for (int i = 0, cnt = m_AliveInstances.Count; i < cnt; ++i)
				{
					var instance = m_AliveInstances[i];
					instance.lifeRemaining -= deltaTime;
					if (instance.lifeRemaining <= 0.0f && instance.autoRemove)
						removeList.Add(instance.gameObject);
					// InstanceInfo is a struct, so the decremented copy must be written back or
					// the countdown would be lost.
					m_AliveInstances[i] = instance;
				}

				// Returns are done in a second pass because ReturnObject removes entries from the
				// list the first loop indexes.
				for (int i = 0, cnt = removeList.Count; i < cnt; ++i)
					ReturnObject(removeList[i]);
			}
		}

		public struct InstanceInfo
		{
			public GameObject gameObject;
			public float lifeRemaining;
			public bool autoRemove;
		}
	}
}
