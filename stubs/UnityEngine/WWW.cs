// Stand-in for the Unity engine, written for this project: file reads through WWW, and JsonUtility.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads a file:// URL at once, so isDone is true as soon as it is made; other URLs give an
    /// error, as the stand-in has no network.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) == false)
                    throw new NotSupportedException("the stand-in reads file:// URLs only");
                // "file:///" + "/abs/path" gives four slashes; a path keeps one.
                string path = "/" + url.Substring("file://".Length).TrimStart('/');
                if (OperatingSystem.IsWindows())
                    path = path.Substring(1);
                text = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                error = "Couldn't open " + url + ": " + e.Message;
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; private set; }

        public string text { get; private set; }

        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Fills the fields that the engine serializes; a field whose key is missing keeps its
        /// default. Text that is not JSON throws.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            object result = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, result);
            return (T)result;
        }

        /// <summary>
        /// Sets the serialized fields of an existing object, a component for instance, that the
        /// JSON names.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (FieldInfo field in EngineLoop.SerializedFields(objectToOverwrite.GetType()))
                {
                    JsonElement value;
                    if (document.RootElement.TryGetProperty(field.Name, out value))
                        field.SetValue(objectToOverwrite, value.Deserialize(field.FieldType));
                }
            }
        }
    }
}
