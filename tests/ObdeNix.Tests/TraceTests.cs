/*
 * Tests for the Trace logging front end and for ResourceObject loading. Plain string calls are
 * expected on the console with a timestamped, level-tagged prefix and not in the engine log. Calls
 * with an object or a context, and the Error and Exception calls, are expected to reach the engine
 * log with the matching LogType. LogCapture records both outputs for the length of each using
 * block. The assert helpers throw AssertException or log a warning only when the condition is
 * false.
 */
using System;
using UnityEngine;
using Xunit;

namespace ObdeNix.Tests
{
    public class TraceTests
    {
        /// <summary>
        /// The expected console prefix is a timestamp to milliseconds, a fixed name, and a
        /// bracketed number, followed by a space before the level tag.
        /// </summary>
        private const string k_Stamp = @"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d\.\d{3} sniper\[\d+\] ";

        [Fact]
        public void Trace_WritesStringsToTheConsoleAndTheRestToTheLog()
        {
            using (LogCapture log = new LogCapture())
            {
                Trace.Info("ready {0}", 1);
                Trace.Warning("low fuel");
                // The captured console text is split into lines, one per call, in call order.
                string[] lines = log.console.ToString().Split(Environment.NewLine);
                Assert.Matches(k_Stamp + @"\[INFO\] ready 1$", lines[0]);
                Assert.Matches(k_Stamp + @"\[WARNING\] low fuel$", lines[1]);
                Assert.Empty(log.messages);

                GameObject context = new GameObject("Ship");
                Trace.Info(context, "docked");
                Trace.Warning((object)"hull");
                Trace.Error("engine {0}", "off");
                Trace.Exception(new InvalidOperationException("jammed"));
                // The exception is expected to be logged as its type name, a colon, and its
                // message.
                Assert.Equal(new[] { "docked", "hull", "engine off", "InvalidOperationException: jammed" }, log.messages);
                Assert.Equal(new[] { LogType.Log, LogType.Warning, LogType.Error, LogType.Exception }, log.types);
                UnityEngine.Object.DestroyImmediate(context);
            }
        }

        [Fact]
        public void Trace_AssertThrowsWithItsMessage()
        {
            // A true condition never throws, even with a null message.
            Trace.Assert(true, (object)null);
            Trace.Assert(true, "never");
            Assert.Equal("fuel 3", Assert.Throws<AssertException>(() => Trace.Assert(false, "fuel {0}", 3)).Message);
            Assert.Equal("fuel", Assert.Throws<AssertException>(() => Trace.Assert(false, "fuel")).Message);
            // A false condition with a null message still throws.
            Assert.Throws<AssertException>(() => Trace.Assert(false, (object)null));
        }

        [Fact]
        public void Trace_AssertWarnWarnsOnlyWhenFalse()
        {
            using (LogCapture log = new LogCapture())
            {
                Trace.AssertWarn(true, "never");
                Trace.AssertWarn(false, "low {0}", "fuel");
                Trace.AssertWarn(false, (object)"hull");
                Assert.Matches(k_Stamp + @"\[WARNING\] low fuel", log.console.ToString());
                // The formatted warning goes only to the console, while the object overload
                // reaches the engine log after a separate "Stack Trace:" line.
                Assert.Equal(new[] { "Stack Trace:", "hull" }, log.messages);
            }
        }

        [Fact]
        public void Trace_MethodInfoNamesItsCaller()
        {
            using (LogCapture log = new LogCapture())
            {
                GameObject context = new GameObject("Ship");
                Trace.MethodInfo(context);
                UnityEngine.Object.DestroyImmediate(context);

                // The message is expected to start with the context object's name, the caller's
                // full method name, and its source file, and to appear both in the engine log and
                // as an INFO line on the console.
                string expected = "Ship:ObdeNix.Tests.TraceTests.Trace_MethodInfoNamesItsCaller() (TraceTests.cs:";
                Assert.StartsWith(expected, log.messages[0]);
                Assert.Contains("[INFO] " + expected, log.console.ToString());
            }
        }

        [Fact]
        public void ResourceObject_LoadsAndUnloadsItsAsset()
        {
            // The asset path is read from JSON into the serialized field; the asset at
            // Levels/Intro is expected to load as a TextAsset and to count as loaded until Unload
            // is called.
            ResourceObject intro = JsonUtility.FromJson<ResourceObject>("{ \"m_AssetPath\": \"Levels/Intro\" }");
            Assert.True(intro.HasAsset);
            Assert.Equal("Intro level\n", ((TextAsset)intro.Load(typeof(TextAsset))).text);
            Assert.True(intro.IsLoaded);
            intro.Unload();
            Assert.False(intro.IsLoaded);

            ResourceObject missing = JsonUtility.FromJson<ResourceObject>("{ \"m_AssetPath\": \"Levels/Outro\" }");
            // A path with no asset behind it loads null and leaves the object unloaded, and a
            // default instance reports no asset at all.
            Assert.Null(missing.Load(typeof(TextAsset)));
            Assert.False(missing.IsLoaded);
            Assert.False(new ResourceObject().HasAsset);
        }
    }
}
