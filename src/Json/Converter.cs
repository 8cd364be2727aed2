/*
 * Static entry points for JSON conversion. Each overload wraps a stream, file path or string in a
 * JsonWriter or JsonReader and hands it to JsonSerializer or JsonDeserializer, together with a
 * field prefix. The wrapper is disposed when the call returns. Overloads without a prefix forward
 * String.Empty to their prefixed counterpart. ResponseData, declared below, is a plain result
 * record whose string fields start empty and whose status starts as sts_InPlan.
 */
#region Using directives

using System;
using System.IO;
using System.Globalization;

#endregion

namespace DradeZa.Json
{
	public class Converter
	{
		#region Serialization methods

		/// <summary>
		/// Forwards with an empty prefix. The JsonWriter built over output is disposed by the using
		/// block even if serialization throws.
		/// </summary>
		public static void Serialize(Stream output, object instance)
		{
			Serialize(output, instance, String.Empty);
		}

		public static void Serialize(Stream output, object instance, string fieldPrefix)
		{
			using (JsonWriter writer = new JsonWriter(output))
			{
					JsonSerializer.Serialize(writer, instance, fieldPrefix);
			}
		}

		public static void Serialize(string file, object instance)
		{
			Serialize(file, instance, String.Empty);
		}

		public static void Serialize(string file, object instance, string fieldPrefix)
		{
			// The writer is built straight from the path string, and disposing it ends the write.
			using (JsonWriter writer = new JsonWriter(file))
			{
				JsonSerializer.Serialize(writer, instance, fieldPrefix);
			}
		}

		public static string Serialize(object instance)
		{
			return Serialize(instance, String.Empty);
		}

		public static string Serialize(object instance, string fieldPrefix)
		{
			// Invariant culture fixes the StringWriter's FormatProvider, so it does not follow the
			// current thread culture. The result is read back from stringWriter.
			using (StringWriter stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			{
				using (JsonWriter writer = new JsonWriter(stringWriter))
				{
					JsonSerializer.Serialize(writer, instance, fieldPrefix);
					return stringWriter.ToString();
				}
			}
		}

		#endregion

		#region Deserialization methods

		public static T Deserialize<T>(System.IO.Stream input)
		{
			return Deserialize<T>(input, String.Empty);
		}

		public static T Deserialize<T>(System.IO.Stream input, string fieldPrefix)
		{
			using (JsonReader reader = new JsonReader(input))
			{
				return (T) JsonDeserializer.Deserialize<T>(reader, fieldPrefix);
			}
		}
	
		public static T DeserializeFromFile<T>(string file)
		{
			return DeserializeFromFile<T>(file, String.Empty);
		}

		public static T DeserializeFromFile<T>(string file, string fieldPrefix)
		{
			// The file is opened read-only, and FileMode.Open throws FileNotFoundException when
			// the path does not exist.
			using (JsonReader reader = new JsonReader(new FileStream(file, FileMode.Open, FileAccess.Read)))
			{
				return (T) JsonDeserializer.Deserialize<T>(reader, fieldPrefix);
			}
		}

		public static T Deserialize<T>(string json)
		{
			// Only this overload maps null to default(T), such as null for reference types and 0
			// for int. The prefixed overload hands json to StringReader, which throws
			// ArgumentNullException on null.
			if (json != null)
			{
				return Deserialize<T>(json, String.Empty);
			}
			return default(T);
		}

		public static T Deserialize<T>(string json, string fieldPrefix)
		{
			using (StringReader stringReader = new StringReader(json))
			{
				using (JsonReader reader = new JsonReader(stringReader))
				{
					return (T) JsonDeserializer.Deserialize<T>(reader, fieldPrefix);
				}
			}
		}

		/// <summary>
		/// Non-generic variant for a target type known only at run time. No field prefix is passed.
		/// </summary>
		public static object Deserialize(string json, Type defaultType)
		{
			using (StringReader stringReader = new StringReader(json))
			{
				using (JsonReader reader = new JsonReader(stringReader))
				{
					return (object) JsonDeserializer.Deserialize(reader, defaultType);
				}
			}
		}
		#endregion
	}
}

namespace DradeZa.v1
{
	public class ResponseData
	{
		/// <summary>
		/// OperationResult has no initializer, so it starts at its type's default value.
		/// </summary>
		public OperationResult OperationResult;
		public string Data = String.Empty;
		public string Message = String.Empty;
		public string Description = String.Empty;
		public TaskStatus TaskStatus = TaskStatus.sts_InPlan;
	}
}
