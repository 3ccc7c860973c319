/*
 * Loads build details lazily from a JSON file in StreamingAssets the first time Instance is read,
 * and caches the result for every later read. The file is fetched with WWW, and the calling thread
 * blocks until the fetch finishes. Its fields are copied into a BuildInfo, while the version
 * always comes from Application.version. Any exception yields a fallback object that holds only
 * that version.
 */
using System;
using System.Threading;
using UnityEngine;

namespace ObdeNix
{
    public sealed class BuildInfo
    {
        [Serializable]
        private sealed class BuildInfoFileFormat
        {
            public bool displayBuildInfo;
            public int buildNumber;
            public int changelistNumber = -1;
            public string buildConfig;
        };

        private const string k_VersionFile = "BuildInfo.json";

        /// <summary>
        /// Null until Instance first runs; once set, it is never replaced.
        /// </summary>
        private static BuildInfo s_Instance = null;

        private bool m_DisplayBuildInfo;
        private int m_JenkinsBuildNumber;
        private int m_ChangelistNumber = -1;
        private string m_BuildConfig;
        private string m_Version;

        public static BuildInfo Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    try
                    {
                        // Builds a file URL so that WWW can read the StreamingAssets file.
                        string filenameWithPath = "file:///" + Application.streamingAssetsPath + "/" + k_VersionFile;
                        string resultFileContents;

                        using (WWW www = new WWW(filenameWithPath))
                        {
                            // Polls every millisecond, so the first read of Instance stalls its
                            // caller until the load completes.
                            while (!www.isDone)
                                Thread.Sleep(1);

                            // Throwing here routes a load error into the catch below.
                            if (!string.IsNullOrEmpty(www.error))
                                throw new Exception("Unable to Load " + k_VersionFile);

                            resultFileContents = www.text;
                        }

                        BuildInfoFileFormat data = JsonUtility.FromJson<BuildInfoFileFormat>(resultFileContents);

                        s_Instance = new BuildInfo
                            ()
                        { m_DisplayBuildInfo = data.displayBuildInfo
                        , m_JenkinsBuildNumber = data.buildNumber
                        , m_ChangelistNumber = data.changelistNumber
                        , m_BuildConfig = data.buildConfig
                        , m_Version = Application.version
                        };
                    }
                    catch(Exception)
                    {
                        // The fallback leaves displayBuildInfo false, the build number 0, the
                        // changelist at -1 from its initializer, and the config null.
                        s_Instance = new BuildInfo();
                        s_Instance.m_Version = Application.version;
                    }
                }
                return s_Instance;
            }
        }

        private BuildInfo()
        {
        }

        public bool displayBuildInfo
        {
            get { return m_DisplayBuildInfo; }
        }

        public int jenkinsBuildNumber
        {
            get { return m_JenkinsBuildNumber; }
        }

        public int changelistNumber
        {
            get { return m_ChangelistNumber; }
        }

        public string buildConfig
        {
            get { return m_BuildConfig; }
        }

        public string version
        {
            get { return m_Version; }
        }
    }
}
