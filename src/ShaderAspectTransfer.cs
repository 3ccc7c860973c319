/*
 * Before the attached camera renders, publishes its aspect ratio as a global shader float under
 * the configured name; an empty name skips this.
 */
using UnityEngine;

namespace ObdeNix
{
	[RequireComponent(typeof(Camera))]
	public class ShaderAspectTransfer : MonoBehaviour
	{
		public string m_ShaderParameter = "RenderAspect";

		Camera m_AspectCamera;

		void OnEnable()
		{
			m_AspectCamera = GetComponent<Camera>();
		}

		void OnDisable()
		{
			m_AspectCamera = null;
		}

		public void OnPreRender()
		{
			if (string.IsNullOrEmpty(m_ShaderParameter) == false)
				Shader.SetGlobalFloat(m_ShaderParameter, m_AspectCamera.aspect);
		}
	}
}
