/*
 * An exception type for the Json namespace whose three constructors pass their arguments straight
 * to Exception.
 */
namespace DradeZa.Json
{
	using System;

	/// <summary>
	/// Summary description for JsonException.
	/// </summary>
	public class JsonException : Exception
	{
		public JsonException()
		{
		}

		public JsonException(string message) : base(message)
		{
		}

		public JsonException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
