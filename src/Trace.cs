using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SysDebug = System.Diagnostics.Debug;
using UnityDebug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using System.IO;
using System.Reflection;

namespace ObdeNix
{
    /// <summary>
    /// Provides access to tracing methods.
    /// </summary>
    public static class Trace
    {
        /// <summary>
        /// Returned by GetStackFrameText when no method can be resolved for the requested frame.
        /// </summary>
        private const string k_UnknownMethodString = "<unknown method>";
        /// <summary>
        /// Each action is chosen once in the static constructor, so the Info and Warning string
        /// overloads route to the Unity log in the editor and to the timestamped console writers
        /// otherwise.
        /// </summary>
        private static Action<String> s_LogInfoAction;
        private static Action<String> s_LogWarningAction;
        private static Action<String> s_LogWarningWithTraceAction;
        private static Action<String, String> s_WriteToConsoleTimeStampedAction;

        /// <summary>
        /// Product tag written in every console line; outside the editor the process id is appended
        /// in brackets once at startup.
        /// </summary>
        private static String s_ProductPidString = "sniper";

        /// <summary>
        /// Runs once, before first use of Trace, so every field here is set before any logging call
        /// can read it.
        /// </summary>
        static Trace()
        {
            if (UnityEngine.Application.isEditor)
            {
                s_LogInfoAction = UnityDebug.Log;
                s_LogWarningAction = UnityDebug.LogWarning;
                // In the editor the "with trace" warning uses the plain Unity warning, since the
                // Unity log already carries a stack trace.
                s_LogWarningWithTraceAction = UnityDebug.LogWarning;
                s_WriteToConsoleTimeStampedAction = WriteToConsoleTimeStamped;
            }
            else
            {
                s_LogInfoAction = WriteToConsoleInfo;
                s_LogWarningAction = WriteToConsoleWarning;
                s_LogWarningWithTraceAction = WriteToConsoleWarningWithTrace;
                // Set here as the default so the Android branch below only has to override it.
                s_WriteToConsoleTimeStampedAction = WriteToConsoleTimeStamped;

                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    // we want to filter spewlog lines for devecliptse 
                    s_WriteToConsoleTimeStampedAction = WriteToConsoleTimeStampedAndroid;
                }

                // Append the process id to the product tag used by our logging code
                try
                {
                    // Failure to read the process is swallowed, leaving the tag without a pid
                    // rather than failing the type initializer, which would make every later Trace
                    // call throw.
                    Process currentProcess = Process.GetCurrentProcess();
                    s_ProductPidString += String.Format("[{0}]", currentProcess.Id);
                }
                catch (Exception)
                {
                }
            }   
        }

        /// <summary>
        /// Writes "sortable date.milliseconds tag level message". DateTime.Now is read once, so
        /// the seconds and the milliseconds belong to the same instant.
        /// </summary>
        private static void WriteToConsoleTimeStamped(String tag, String s)
        {
            // Get a timestamp.
            DateTime now = DateTime.Now;
            Console.Write("{0:s}.{1:D3} {2} {3} ",
                now, now.Millisecond, s_ProductPidString, tag);
            Console.WriteLine(s);
        }

        /// <summary>
        /// No timestamp and no line break; the message is written as one Console.Write call.
        /// </summary>
        private static void WriteToConsoleTimeStampedAndroid(String tag, String s)
        {
            Console.Write(s_ProductPidString + " " + tag + " " + s);
        }

        private static void WriteToConsoleInfo(String s)
        {
            s_WriteToConsoleTimeStampedAction.Invoke("[INFO]", s);
        }

        private static void WriteToConsoleWarning(String s)
        {
            s_WriteToConsoleTimeStampedAction.Invoke("[WARNING]", s);
        }

        /// <summary>
        /// Outside the editor this writes the warning and then the Unity log line "Stack Trace:";
        /// no frames are added by this method.
        /// </summary>
        private static void WriteToConsoleWarningWithTrace(String s)
        {
            WriteToConsoleWarning(s);
            UnityDebug.Log("Stack Trace:");
        }

        /// <summary>
        /// Trigger an assertion breakpoint in Unity.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Assert(bool condition, object message)
        {
            // Throws rather than logging, so a failed assert stops the caller. Compiled out unless
            // MELNOLIA_ENABLE_TRACE or UNITY_EDITOR is defined, and then the arguments are not
            // evaluated either.
            if (!condition)
            {
                // A null message gives an AssertException with an empty message.
                throw new AssertException(Convert.ToString(message));
            }
        }

        /// <summary>
        /// Trigger an assertion breakpoint in Unity.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new AssertException(message);
            }
        }

        /// <summary>
        /// Trigger an assertion breakpoint in Unity.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                // Formatting runs only when the condition fails, so a passing assert costs no
                // string work.
                throw new AssertException(string.Format(format, args));
            }
        }

        /// <summary>
        /// Displays a warning at the default Unity log level if assertion fails.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void AssertWarn(bool condition, object message)
        {
            if (!condition)
            {
                // The object overload always goes straight to Unity, unlike the string overloads,
                // which use the platform-selected action.
                UnityDebug.LogWarning(message);
            }
        }

        /// <summary>
        /// Displays a warning at the default Unity log level if assertion fails.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void AssertWarn(bool condition, string message)
        {
            if (!condition)
            {
                s_LogWarningWithTraceAction(message);
            }
        }

        /// <summary>
        /// Displays a warning at the default Unity log level if assertion fails.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void AssertWarn(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                s_LogWarningWithTraceAction(string.Format(format, args));
            }
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(object msg)
        {
            UnityDebug.Log(msg);
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(string msg)
        {
            // Uses the platform-selected action; the object and context overloads always log
            // through Unity directly.
            s_LogInfoAction(msg);
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(string format, params object[] args)
        {
            s_LogInfoAction(string.Format(format, args));
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(Object context, object msg)
        {
            UnityDebug.Log(msg, context);
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(Object context, string msg)
        {
            UnityDebug.Log(msg, context);
        }

        /// <summary>
        /// Emits a regular message to the console.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Info(Object context, string format, params object[] args)
        {
            UnityDebug.Log(string.Format(format, args), context);
        }

        /// <summary>
        /// Displays an info message along with the calling method name.
        /// </summary>
        /// <param name="context">An optional context, which, if passed, will be also logged to this trace and Unity log display.</param>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void MethodInfo(Object context = null)
        {
            // Skips one frame so the text names the caller of MethodInfo, not MethodInfo itself.
            String logMessage = GetStackFrameText(1, true);
        
            // The cast to object tests the real reference, while the Unity overloaded != below
            // also reports destroyed objects as null, so the two checks tell apart a null argument
            // from a destroyed one.
            if ((object)context != null)
            {
                if (context != null)
                {
                    logMessage = context.name + ":" + logMessage;
                }
                else
                {
                    // If the context compares equal to null then the object has been destroyed - so we get its instance ID instead.
                    logMessage = "<destroyed; IID=" + context.GetInstanceID() + ">:" + logMessage;
                }
                UnityDebug.Log(logMessage, context);
            }
            s_LogInfoAction(logMessage);
        }

        /// <summary>
        /// Gets the calling stack frame (unity printable)
        /// </summary>
        /// <param name="skipFrames"></param>
        /// <param name="needFileInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String GetStackFrameText(int skipFrames, bool needFileInfo)
        {
            // The +1 skips this method's own frame; NoInlining keeps this frame present so the
            // count stays right.
            StackFrame frame = new StackFrame(skipFrames + 1, needFileInfo);
            MethodBase method = frame.GetMethod();

            // Try another way if that didn't work.
            if (method == null)
            {
                StackTrace trace = new StackTrace();
                // The index is clamped to the last frame so a shallow stack does not throw.
                StackFrame traceFrame = trace.GetFrame(Math.Min(trace.FrameCount - 1, skipFrames + 1));

                if (traceFrame != null)
                    method = traceFrame.GetMethod();

                if (method == null)
                    return k_UnknownMethodString;
            }

            // Builds e.g. "Namespace.Type.Method(Int32, String)" from the parameter type names
            // alone.
            String methodName = method.ReflectedType + "." + method.Name;
            String parameters = "(";
            ParameterInfo[] methodParameters = method.GetParameters();

            if (methodParameters.Length > 0)
            {
                parameters += methodParameters[0].ParameterType.Name;
            }
            
            for (int i = 1; i < methodParameters.Length; ++i )
            {
                parameters += ", " + methodParameters[i].ParameterType.Name;
            }

            parameters += ")";

            // File and line are only available when debug symbols exist; line 0 means unknown.
            String file = Path.GetFileName(frame.GetFileName());
            Int32 lineNo = frame.GetFileLineNumber();
            String text = lineNo != 0 ? lineNo.ToString() : "<unknown line>";
            // Text is added only if file info was requested and at least one of file or line is
            // known, e.g. " (Foo.cs:42)".
            String fileInfo = (needFileInfo && (file != null || lineNo != 0))
                ? " (" + (file ?? "<unknown file>") + ":" + text + ")"
                : String.Empty;

            return methodName + parameters + fileInfo;
        }

        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(object msg)
        {
            UnityDebug.LogWarning(msg);
        }
        
        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(string msg)
        {
            s_LogWarningAction(msg);
        }

        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(string format, params object[] args)
        {
            s_LogWarningAction(string.Format(format, args));
        }
        
        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(Object context, object msg)
        {
            UnityDebug.LogWarning(msg, context);
        }

        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(Object context, string msg)
        {
            UnityDebug.LogWarning(msg, context);
        }

        /// <summary>
        /// Displays a warning message to the console.
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Warning(Object context, string format, params object[] args)
        {
            UnityDebug.LogWarning(string.Format(format, args), context);
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(object msg)
        {
            UnityDebug.LogError(msg);
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(string msg)
        {
            UnityDebug.LogError(msg);
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(string format, params object[] args)
        {
            UnityDebug.LogError(string.Format(format, args));
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(Object context, object msg)
        {
            UnityDebug.LogError(msg, context);
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(Object context, string msg)
        {
            UnityDebug.LogError(msg, context);
        }

        /// <summary>
        /// Displays an error to the console (Dim Yellowish Red).
        /// </summary>
        /// <remarks>
        /// To output a message, construct the Formatted message as follows:
        ///     "format string {0} {1} " + parameter0 + parameter1
        /// </remarks>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Error(Object context, string format, params object[] args)
        {
            UnityDebug.LogError(string.Format(format, args), context);
        }

        /// <summary>
        /// Displays an exception to the console.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Exception(Exception ex)
        {
            UnityDebug.LogException(ex);
        }

        /// <summary>
        /// The context overload logs the exception as an error object rather than via LogException.
        /// </summary>
        [Conditional("MELNOLIA_ENABLE_TRACE")]
        [Conditional("UNITY_EDITOR")]
        public static void Exception(Object context, Exception ex)
        {
            UnityDebug.LogError(ex, context);
        }
    }
}
