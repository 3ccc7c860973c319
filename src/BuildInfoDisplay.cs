/*
 * Before the first scene loads, creates a persistent object that draws a build label in the
 * lower-right corner whenever BuildInfo asks for it.
 */
using UnityEngine;

namespace ObdeNix
{
    public sealed class BuildInfoDisplay : MonoBehaviour
    {
        private string m_BuildInfo;

        private GUIStyle m_BuildInfoStyle;

        private void Awake()
        {
            m_BuildInfoStyle = new GUIStyle();
            m_BuildInfoStyle.normal.textColor = Color.white;
            m_BuildInfoStyle.alignment = TextAnchor.LowerRight;
        }

        private void OnGUI()
        {
            // The label spans the whole screen, so LowerRight alignment puts the text in that
            // corner.
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), m_BuildInfo, m_BuildInfoStyle);
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitializeBuildInfoDisplay()
        {
            BuildInfo buildInfo = BuildInfo.Instance;
            if (buildInfo.displayBuildInfo == true)
            {
                GameObject newGameObject = new GameObject("BuildInfo");
                // Keeps the label alive across scene loads.
                DontDestroyOnLoad(newGameObject);

                BuildInfoDisplay buildInfoDisplay = newGameObject.AddComponent<BuildInfoDisplay>();
                // For example, build 12, changelist -1 and config Debug give "Development Build 12
                // CL -1 Debug".
                buildInfoDisplay.m_BuildInfo = "Development Build " + buildInfo.jenkinsBuildNumber + " CL " + buildInfo.changelistNumber + " " + buildInfo.buildConfig;
            }
        }
    }
}
