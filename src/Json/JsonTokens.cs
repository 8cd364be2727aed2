using System.Collections.Generic;

namespace DradeZa.Json
{
	/// <summary>
	/// This class denotes the tokens used in serializing and deserializing values
	/// </summary>
	public abstract class JsonTokens
	{
		/// <summary>
		/// Start of an object
		/// </summary>
		public const char StartObjectLiteralCharacter = '{'; // 0x7b;

		/// <summary>
		/// End of an object
		/// </summary>
		public const char EndObjectLiteralCharacter = '}';   // 0x7d;

		/// <summary>
		/// Start of an array
		/// </summary>
		public const char StartArrayCharacter = '[';         // 0x5b;

		/// <summary>
		/// End of an array
		/// </summary>
		public const char EndArrayCharacter = ']';           // 0x5d;

		/// <summary>
		/// string delimiter
		/// </summary>
		public const char StringDelimiter = '"';             // 0x22;

		/// <summary>
		/// Seperator for one element in a container (List)
		/// </summary>
		public const char ElementSeparator = ',';            // 0x2c;

		/// <summary>
		/// Seperator for one pair in a container (Dictionary)
		/// </summary>
		public const char PairSeparator = ':';               // 0x3a;
	}
}
