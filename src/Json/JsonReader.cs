using System;
using System.IO;
using System.Text;

namespace DradeZa.Json
{
	/// <summary>
	/// Reads JSON text one character at a time from a stream or a TextReader and counts the
	/// position, so errors can say where they are.
	/// </summary>
	public class JsonReader : IDisposable
	{
		private TextReader _reader;
		private readonly bool _ownsReader;
		private int _position;

		public JsonReader(Stream input)
		{
			_reader = new StreamReader(input, Encoding.UTF8);
			_ownsReader = true;
		}

		public JsonReader(TextReader input)
		{
			_reader = input;
		}

		/// <summary>The next character, or -1 at the end, without reading it.</summary>
		public int Peek()
		{
			return _reader.Peek();
		}

		/// <summary>The next character; throws at the end of the input.</summary>
		public char Read()
		{
			int c = _reader.Read();
			if (c < 0) throw Error("Unexpected end of input");
			_position++;
			return (char)c;
		}

		/// <summary>Skips white space and returns the next character without reading it, or -1.</summary>
		public int PeekToken()
		{
			while (_reader.Peek() >= 0 && char.IsWhiteSpace((char)_reader.Peek()))
			{
				_reader.Read();
				_position++;
			}
			return _reader.Peek();
		}

		/// <summary>Skips white space and reads the expected character.</summary>
		public void Expect(char expected)
		{
			PeekToken();
			char c = Read();
			if (c != expected)
				throw Error(string.Format("Expected '{0}' but found '{1}'", expected, c));
		}

		public JsonException Error(string message)
		{
			return new JsonException(string.Format("{0} at position {1}", message, _position));
		}

		public void Dispose()
		{
			if (_reader == null) return;
			if (_ownsReader) _reader.Dispose();
			_reader = null;
		}
	}
}
