/*
 * Checks that BuildInfo reads BuildInfo.json from the streaming assets folder and falls back to
 * defaults when the file is missing or broken, and that the display draws the shipped build.
 * Reload writes the file to a fresh temp folder and clears the private cached instance by
 * reflection. Dispose puts the path back to the build's StreamingAssets folder and clears the
 * cache again, so later tests read the shipped file.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace ObdeNix.Tests
{
    public class BuildInfoTests : PlayModeTest
    {
        /// <summary>
        /// Points the engine at a folder holding the given BuildInfo.json, or none when json is
        /// null, and drops the loaded BuildInfo so that the next access reads it.
        /// </summary>
        private static BuildInfo Reload(string json)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ObdeNix-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            if (json != null)
                File.WriteAllText(Path.Combine(folder, "BuildInfo.json"), json);
            Application.streamingAssetsPath = folder;
            typeof(BuildInfo).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return BuildInfo.Instance;
        }

        public override void Dispose()
        {
            base.Dispose();
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            typeof(BuildInfo).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void BuildInfoDisplay_DrawsTheShippedBuildAtTheBottomRight()
        {
            using (LogCapture screen = new LogCapture())
            {
                EngineLoop.RunFrame(0.1f);
                // The expected line reflects the shipped file's values: displayed, build 42,
                // changelist 1234, Release.
                Assert.Equal("[GUI.Label LowerRight of 1280x720] Development Build 42 CL 1234 Release" + Environment.NewLine, screen.console.ToString());
            }
        }

        [Fact]
        public void BuildInfo_ReadsTheFileAndKeepsDefaultsForMissingKeys()
        {
            // The key buildNumber lands in jenkinsBuildNumber; no changelist key is given, so
            // changelistNumber keeps its default of -1.
            BuildInfo info = Reload("{ \"displayBuildInfo\": false, \"buildNumber\": 7, \"buildConfig\": \"Debug\" }");
            Assert.Equal(7, info.jenkinsBuildNumber);
            Assert.Equal(-1, info.changelistNumber);
            Assert.Equal("Debug", info.buildConfig);
            Assert.Equal(Application.version, info.version);

            EngineLoop.EnterPlayMode();
            // With displayBuildInfo false, entering play mode creates no object named BuildInfo.
            Assert.DoesNotContain(EngineLoop.sceneObjects, o => o.name == "BuildInfo");
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{ \"buildNumber\": ")]
        public void BuildInfo_FallsBackToDefaults(string json)
        {
            // Both cases, a missing file and truncated JSON, give the same defaults, with a
            // version that is still not empty.
            BuildInfo info = Reload(json);
            Assert.False(info.displayBuildInfo);
            Assert.Equal(0, info.jenkinsBuildNumber);
            Assert.Equal(-1, info.changelistNumber);
            Assert.Null(info.buildConfig);
            Assert.False(string.IsNullOrEmpty(info.version));
        }
    }
}
