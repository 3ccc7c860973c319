using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ObdeNix.Tests
{
    /// <summary>
    /// Collects what reaches the engine's log and the console while it lives.
    /// </summary>
    internal sealed class LogCapture : IDisposable
    {
        public readonly List<string> messages = new List<string>();
        public readonly List<LogType> types = new List<LogType>();
        public readonly StringWriter console = new StringWriter();
        private readonly TextWriter m_Console = Console.Out;

        public LogCapture()
        {
            Application.logMessageReceived += Collect;
            Console.SetOut(console);
        }

        private void Collect(string text, string stackTrace, LogType type)
        {
            messages.Add(text);
            types.Add(type);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Collect;
            Console.SetOut(m_Console);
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
