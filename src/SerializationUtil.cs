/*
 * Round-trips an object through BinaryFormatter bytes written as Base64 text. FromEncodedString
 * needs text from ToEncodedString and a T matching the stored type, or the cast throws.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ObdeNix
{
	public static class SerializationUtil
	{
		public static string ToEncodedString(object obj)
		{
			using (var mem = new System.IO.MemoryStream())
			{
				var formatter = new BinaryFormatter();
				formatter.Serialize(mem, obj);
				var bytes = mem.ToArray();

				return System.Convert.ToBase64String(bytes);
			}
		}

		public static T FromEncodedString<T>(string data) where T : new()
		{
			var bytes = System.Convert.FromBase64String(data);
			using (var mem = new System.IO.MemoryStream(bytes))
			{
				var formatter = new BinaryFormatter();
				return (T)formatter.Deserialize(mem);
			}
		}
	}
}
