using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObdeNix.Tests
{
    /// <summary>
    /// Collects what reaches the engine's log while it lives.
    /// </summary>
    internal sealed class LogCapture : IDisposable
    {
        public readonly List<string> messages = new List<string>();
        public readonly List<LogType> types = new List<LogType>();

        public LogCapture()
        {
            Application.logMessageReceived += Collect;
        }

        private void Collect(string text, string stackTrace, LogType type)
        {
            messages.Add(text);
            types.Add(type);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Collect;
        }
    }

    /// <summary>
    /// Each test starts in play mode on an empty scene and leaves play mode after.
    /// </summary>
    public abstract class PlayModeTest : IDisposable
    {
        protected PlayModeTest()
        {
            EngineLoop.EnterPlayMode();
        }

        public virtual void Dispose()
        {
            EngineLoop.ExitPlayMode();
        }
    }
}
