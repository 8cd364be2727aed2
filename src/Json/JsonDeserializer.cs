/*
 * Turns JSON text from a JsonReader into objects of a requested type by recursive descent.
 * ReadDocument rejects trailing text, ReadValue picks a reader from the first non-blank character,
 * and ReadObject and ReadArray call ReadValue again for each member with that member's target
 * type. The field prefix is handed unchanged to every nested level. Each reader method takes
 * exactly its own token and leaves the following separator for its caller, which reads ',' or the
 * closing bracket itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace DradeZa.Json
{
	/// <summary>
	/// Reads JSON into instances of a target type: objects set the public fields named fieldPrefix +
	/// key (unknown keys are skipped), arrays fill arrays and lists, numbers take the field's
	/// numeric or enum type. Empty or blank input gives null; malformed input throws JsonException.
	/// </summary>
	public static class JsonDeserializer
	{
		public static T Deserialize<T>(JsonReader reader)
		{
			// An empty prefix makes JSON keys match field names exactly.
			return Deserialize<T>(reader, String.Empty);
		}

		public static T Deserialize<T>(JsonReader reader, string fieldPrefix)
		{
			object value = ReadDocument(reader, typeof(T), fieldPrefix);
			// A null result, from blank input or a JSON null, becomes default(T), so a value-type
			// T yields zero or false instead of an unboxing failure.
			return value == null ? default(T) : (T)value;
		}

		public static object Deserialize(JsonReader reader, Type type)
		{
			return ReadDocument(reader, type, String.Empty);
		}

		private static object ReadDocument(JsonReader reader, Type type, string fieldPrefix)
		{
			// PeekToken skips white space first, so input of only blanks counts as empty.
			if (reader.PeekToken() < 0) return null;
			object value = ReadValue(reader, type, fieldPrefix);
			// Only white space may follow the value: "1 2" throws at the '2'.
			if (reader.PeekToken() >= 0)
				throw reader.Error(string.Format("Unexpected '{0}' after the value", (char)reader.Peek()));
			return value;
		}

		/// <summary>
		/// Reads one value. A null type reads it without a target (objects, strings, numbers,
		/// booleans as they come), which is how unknown keys are skipped.
		/// </summary>
		private static object ReadValue(JsonReader reader, Type type, string fieldPrefix)
		{
			// An int? target is read as int; the boxed int still assigns to an int? field.
			if (type != null && Nullable.GetUnderlyingType(type) != null)
				type = Nullable.GetUnderlyingType(type);

			int next = reader.PeekToken();
			if (next < 0) throw reader.Error("Unexpected end of input");

			switch ((char)next)
			{
				case JsonTokens.StartObjectLiteralCharacter:
					return ReadObject(reader, type, fieldPrefix);
				case JsonTokens.StartArrayCharacter:
					return ReadArray(reader, type, fieldPrefix);
				case JsonTokens.StringDelimiter:
					string text = ReadString(reader);
					if (type != null && type.IsEnum)
						return Enum.Parse(type, text);
					if (type != null && type != typeof(string) && type != typeof(object))
						return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
					return text;
				case 't':
					ReadLiteral(reader, "true");
					return true;
				case 'f':
					ReadLiteral(reader, "false");
					return false;
				case 'n':
					ReadLiteral(reader, "null");
					return null;
				default:
					if (next == '-' || char.IsDigit((char)next))
						return ReadNumber(reader, type);
					// Reading the bad character first moves the position past it, so the error
					// reports the count after it.
					reader.Read();
					throw reader.Error(string.Format("Unexpected '{0}'", (char)next));
			}
		}

		private static object ReadObject(JsonReader reader, Type type, string fieldPrefix)
		{
			reader.Expect(JsonTokens.StartObjectLiteralCharacter);
			// For a null or object target no instance is made: the members are still read, but the
			// call returns null.
			bool typed = type != null && type != typeof(object);
			// Activator.CreateInstance needs a public parameterless constructor on the target
			// type.
			object instance = typed ? Activator.CreateInstance(type) : null;

			// "{}" gives a freshly constructed instance with every field at its default.
			if (reader.PeekToken() == JsonTokens.EndObjectLiteralCharacter)
			{
				reader.Read();
				return instance;
			}

			while (true)
			{
				if (reader.PeekToken() != JsonTokens.StringDelimiter)
				{
					reader.Read();
					throw reader.Error("Expected a key");
				}
				string key = ReadString(reader);
				reader.Expect(JsonTokens.PairSeparator);

				// With prefix "m_" and key "Name" this finds the public instance field "m_Name";
				// the match is case-sensitive.
				FieldInfo field = typed ? type.GetField(fieldPrefix + key, BindingFlags.Public | BindingFlags.Instance) : null;
				// An unmatched key gets a null type, so its value is read and dropped.
				object value = ReadValue(reader, field == null ? null : field.FieldType, fieldPrefix);
				// A JSON null for a value-type field leaves the field as constructed.
				if (field != null && (value != null || !field.FieldType.IsValueType))
					field.SetValue(instance, value);

				// Skips blanks so Read takes the ',' or '}'; a trailing comma, as in {"a":1,},
				// then fails as "Expected a key".
				reader.PeekToken();
				char c = reader.Read();
				if (c == JsonTokens.EndObjectLiteralCharacter) return instance;
				if (c != JsonTokens.ElementSeparator)
					throw reader.Error(string.Format("Expected ',' or '}}' but found '{0}'", c));
			}
		}

		private static object ReadArray(JsonReader reader, Type type, string fieldPrefix)
		{
			reader.Expect(JsonTokens.StartArrayCharacter);
			// An array with no usable target fills a List<object>.
			Type listType = type == null || type == typeof(object) ? typeof(List<object>) : type;
			Type itemType = ListHelper.GetListItemType(listType);
			bool isReadOnly;
			IList container = ListHelper.CreateContainer(listType, itemType, out isReadOnly);

			if (reader.PeekToken() == JsonTokens.EndArrayCharacter)
			{
				reader.Read();
			}
			else
			{
				while (true)
				{
					// Each element is read with the item type, so an int[] target parses every
					// element as int.
					container.Add(ReadValue(reader, itemType, fieldPrefix));
					reader.PeekToken();
					char c = reader.Read();
					if (c == JsonTokens.EndArrayCharacter) break;
					if (c != JsonTokens.ElementSeparator)
						throw reader.Error(string.Format("Expected ',' or ']' but found '{0}'", c));
				}
			}

			if (listType.IsArray)
				return ListHelper.ToArray((List<object>)container, itemType);
			if (isReadOnly)
				return Activator.CreateInstance(listType, container);
			return container;
		}

		private static string ReadString(JsonReader reader)
		{
			reader.Expect(JsonTokens.StringDelimiter);
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				char c = reader.Read();
				if (c == JsonTokens.StringDelimiter) return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				char escaped = reader.Read();
				switch (escaped)
				{
					case '"': sb.Append('"'); break;
					case '\\': sb.Append('\\'); break;
					case '/': sb.Append('/'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						string hex = new string(new char[] { reader.Read(), reader.Read(), reader.Read(), reader.Read() });
						int code;
						if (!int.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw reader.Error(string.Format("Bad escape \\u{0}", hex));
						sb.Append((char)code);
						break;
					default:
						throw reader.Error(string.Format("Bad escape \\{0}", escaped));
				}
			}
		}

		private static void ReadLiteral(JsonReader reader, string literal)
		{
			foreach (char expected in literal)
			{
				// Each character must match; input ending in "nul" fails in Read at the end of
				// input.
				if (reader.Read() != expected)
					throw reader.Error(string.Format("Expected {0}", literal));
			}
		}

		private static object ReadNumber(JsonReader reader, Type type)
		{
			StringBuilder sb = new StringBuilder();
			// Collects a run of number characters and stops at a separator, bracket or blank; the
			// parse below checks the form.
			while (reader.Peek() >= 0 && "+-0123456789.eE".IndexOf((char)reader.Peek()) >= 0)
				sb.Append(reader.Read());
			string text = sb.ToString();
			try
			{
				if (type != null && type.IsEnum)
					return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
				if (type == typeof(decimal))
					return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				if (type != null && type != typeof(object) && text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
					return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				double number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				if (type == null || type == typeof(object)) return number;
				// Text with a point or exponent goes through double; untyped numbers always return
				// double, and 2.5 into an int rounds to even, giving 2.
				return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				// Errors already raised by the reader pass through; format, overflow and cast
				// errors become one JsonException naming the text and target type.
				if (ex is JsonException) throw;
				throw reader.Error(string.Format("Bad number '{0}' for {1}", text, type == null ? "object" : type.Name));
			}
		}
	}
}
