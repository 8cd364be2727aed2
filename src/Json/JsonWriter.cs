using System;
using System.IO;
using System.Text;

namespace DradeZa.Json
{
	/// <summary>
	/// Writes JSON text to a stream, a file or a TextWriter. Every write goes straight through, so
	/// the target holds all that was written before the writer is disposed.
	/// </summary>
	public class JsonWriter : IDisposable
	{
		private TextWriter _writer;
		private readonly bool _ownsWriter;

		public JsonWriter(Stream output)
		{
			_writer = new StreamWriter(output, new UTF8Encoding(false), 1024, true);
			_ownsWriter = true;
		}

		public JsonWriter(string file)
		{
			_writer = new StreamWriter(file, false, new UTF8Encoding(false));
			_ownsWriter = true;
		}

		public JsonWriter(TextWriter output)
		{
			_writer = output;
		}

		public void WriteRaw(string text)
		{
			_writer.Write(text);
			_writer.Flush();
		}

		public void WriteRaw(char c)
		{
			_writer.Write(c);
			_writer.Flush();
		}

		/// <summary>
		/// A string between quotes, with quotes, backslashes and control characters escaped.
		/// </summary>
		public void WriteString(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length + 2);
			sb.Append(JsonTokens.StringDelimiter);
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append(JsonTokens.StringDelimiter);
			WriteRaw(sb.ToString());
		}

		public void Dispose()
		{
			if (_writer == null) return;
			_writer.Flush();
			if (_ownsWriter) _writer.Dispose();
			_writer = null;
		}
	}
}
