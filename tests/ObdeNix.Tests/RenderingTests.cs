/*
 * Play-mode tests for three components that act on the engine: a render-queue offset applied when
 * the component is enabled, a camera aspect written to a global shader value, and a translator
 * that maps points between two cameras. Each test creates its objects in the scene that
 * PlayModeTest enters. It then reads back engine state after activation or after
 * EngineLoop.RunFrame.
 */
using UnityEngine;
using Xunit;

namespace ObdeNix.Tests
{
    public class RenderingTests : PlayModeTest
    {
        /// <summary>
        /// A mesh-rendered root with a skinned child, and the queues after a RenderLayerOffset of
        /// 5 is enabled on the root.
        /// </summary>
        private static int[] QueuesAfterOffset(bool effectChildren)
        {
            GameObject root = new GameObject("Root");
            // The root stays inactive so that RenderLayerOffset's OnEnable cannot run before its
            // fields are written; activating the root later applies the offset.
            root.SetActive(false);
            root.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            GameObject child = new GameObject("Child");
            child.transform.parent = root.transform;
            child.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")) };
            // The serialized fields are set by name through JSON: the offset of 5 and whether
            // children are included.
            JsonUtility.FromJsonOverwrite("{ \"m_LayerOffset\": 5, \"m_EffectChildren\": " + (effectChildren ? "true" : "false") + " }", root.AddComponent<RenderLayerOffset>());

            root.SetActive(true);
            Material[] rootMaterials = root.GetComponent<MeshRenderer>().materials;
            return new[] { rootMaterials[0].renderQueue, rootMaterials[1].renderQueue, child.GetComponent<SkinnedMeshRenderer>().materials[0].renderQueue };
        }

        [Fact]
        public void RenderLayerOffset_OffsetsTheQueuesOnEnable()
        {
            // Standard materials start at queue 2000, so the offset gives 2005; the skinned child
            // changes only when children are included.
            Assert.Equal(new[] { 2005, 2005, 2000 }, QueuesAfterOffset(false));
            Assert.Equal(new[] { 2005, 2005, 2005 }, QueuesAfterOffset(true));
        }

        [Fact]
        public void ShaderAspectTransfer_SetsTheAspectBeforeRendering()
        {
            GameObject obj = new GameObject("Camera");
            ShaderAspectTransfer transfer = obj.AddComponent<ShaderAspectTransfer>();
            obj.GetComponent<Camera>().pixelRect = new Rect(0, 0, 800, 400);
            // One frame lets the component write the camera's aspect, 800 / 400 = 2, to the global
            // RenderAspect value.
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(2f, Shader.GetGlobalFloat("RenderAspect"));

            transfer.m_ShaderParameter = "";
            EngineLoop.RunFrame(0.1f);
            // With an empty parameter name, reading that name is expected to give 0.
            Assert.Equal(0f, Shader.GetGlobalFloat(""));
        }

        [Fact]
        public void SpaceTranslator_ConvertsBetweenCameras()
        {
            Camera from = new GameObject("World").AddComponent<Camera>();
            from.transform.localPosition = new Vector3(0, 0, -10);
            Camera to = new GameObject("Map").AddComponent<Camera>();
            to.transform.localPosition = new Vector3(100, 50, -10);
            to.orthographicSize = 10f;

            SpaceTranslator translator = new SpaceTranslator { fromCamera = from, toCamera = to };
            Vector3 point = new Vector3(1, 2, 0);
            // The source camera sits at 0 in x and y, and the target camera sits at (100, 50) with
            // orthographic size 10. The point's offset (1, 2) comes out doubled as (2, 4) around
            // (100, 50). The depth overload puts z at the target camera's -10 plus 3, giving -7.
            Assert.Equal(new[] { 102f, 54f, 0f }, Components(translator.Convert(point)), new FloatTolerance(1e-3f));
            Assert.Equal(new[] { 102f, 54f, -7f }, Components(translator.Convert(point, 3f)), new FloatTolerance(1e-3f));

            // Without a target camera, both overloads return the point unchanged.
            translator.toCamera = null;
            Assert.Equal(point, translator.Convert(point));
            Assert.Equal(point, translator.Convert(point, 3f));
        }

        private static float[] Components(Vector3 v)
        {
            return new[] { v.x, v.y, v.z };
        }
    }
}
