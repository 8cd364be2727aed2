/*
 * Writes an object graph to a JsonWriter by recursion on Serialize. Each value is sent down a
 * chain of type tests whose order matters: strings and chars are tested before IEnumerable, so a
 * string is never written as an array. Only public instance fields of plain objects are written,
 * so their properties are left out. The field prefix is stripped from field names at every level
 * of nesting.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace DradeZa.Json
{
	/// <summary>
	/// Writes an object as JSON: null, strings, booleans, numbers in the invariant culture, enums as
	/// their numbers, arrays and lists as arrays, and any other object as its public instance
	/// fields, each named without fieldPrefix.
	/// </summary>
	public static class JsonSerializer
	{
		public static void Serialize(JsonWriter writer, object instance, string fieldPrefix)
		{
			if (instance == null)
			{
				writer.WriteRaw("null");
				return;
			}

			Type type = instance.GetType();
			// A char is written as a one-character string.
			if (instance is string || instance is char)
			{
				writer.WriteString(instance.ToString());
			}
			else if (instance is bool)
			{
				writer.WriteRaw((bool)instance ? "true" : "false");
			}
			else if (type.IsEnum)
			{
				// An enum is written as its number, e.g. a member with value 2 gives 2, which the
				// deserializer maps back through Enum.ToObject.
				writer.WriteRaw(Convert.ToInt64(instance).ToString(CultureInfo.InvariantCulture));
			}
			else if (instance is double)
			{
				// "R" formats a value that parses back to the same double.
				writer.WriteRaw(((double)instance).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (instance is float)
			{
				writer.WriteRaw(((float)instance).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type.IsPrimitive || instance is decimal)
			{
				// Remaining primitives and decimal use the invariant culture, so 1.5m is written
				// as 1.5, never 1,5.
				writer.WriteRaw(Convert.ToString(instance, CultureInfo.InvariantCulture));
			}
			else if (instance is IEnumerable)
			{
				writer.WriteRaw(JsonTokens.StartArrayCharacter);
				bool first = true;
				foreach (object item in (IEnumerable)instance)
				{
					if (!first) writer.WriteRaw(JsonTokens.ElementSeparator);
					Serialize(writer, item, fieldPrefix);
					first = false;
				}
				writer.WriteRaw(JsonTokens.EndArrayCharacter);
			}
			else
			{
				writer.WriteRaw(JsonTokens.StartObjectLiteralCharacter);
				bool first = true;
				// Fields are written in the order that GetFields returns them.
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!first) writer.WriteRaw(JsonTokens.ElementSeparator);
					string name = field.Name;
					// With prefix "m_", field "m_Name" is written as "Name", while "Count", which
					// lacks the prefix, is written as it stands.
					if (!string.IsNullOrEmpty(fieldPrefix) && name.StartsWith(fieldPrefix))
						name = name.Substring(fieldPrefix.Length);
					writer.WriteString(name);
					writer.WriteRaw(JsonTokens.PairSeparator);
					Serialize(writer, field.GetValue(instance), fieldPrefix);
					first = false;
				}
				writer.WriteRaw(JsonTokens.EndObjectLiteralCharacter);
			}
		}
	}
}
