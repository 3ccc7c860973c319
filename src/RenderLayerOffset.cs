/*
 * On enable, sets the render queue of every material on this object's mesh and skinned mesh
 * renderers, and optionally on its children's, to its shader's queue plus a fixed offset.
 */
using UnityEngine;

namespace ObdeNix
{
	public class RenderLayerOffset : MonoBehaviour
	{
		[SerializeField]
		int m_LayerOffset = 0;

		[SerializeField]
		bool m_EffectChildren = false;

		void OnEnable()
		{
			SetQueueOnNode(gameObject);

			if (m_EffectChildren)
			{
				// The result includes this object's own Transform, so the root is set again. That
				// is harmless because each value is derived from the shader queue.
				var children = gameObject.GetComponentsInChildren<Transform>();
				for (int i = 0, cnt = children.Length; i < cnt; ++i)
					SetQueueOnNode(children[i].gameObject);
			}
		}

		void SetQueueOnNode(GameObject obj)
		{
			MeshRenderer meshrender = obj.GetComponent<MeshRenderer>();
			if (meshrender)
			{
				var materials = meshrender.materials;
				for (int i = 0, cnt = materials.Length; i < cnt; ++i)
					materials[i].renderQueue = materials[i].shader.renderQueue + m_LayerOffset;
				meshrender.materials = materials;
			}

			SkinnedMeshRenderer skinnedRender = obj.GetComponent<SkinnedMeshRenderer>();
			if (skinnedRender)
			{
				var materials = skinnedRender.materials;
				for (int i = 0, cnt = materials.Length; i < cnt; ++i)
					materials[i].renderQueue = materials[i].shader.renderQueue + m_LayerOffset;
				skinnedRender.materials = materials;
			}
		}
	}
}
