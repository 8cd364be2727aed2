namespace DradeZa.Old
{
	using System;
	using System.IO;

	/// <summary>
	/// This is a struct: copies share the same Buffer array and stream, but Dispose clears fields
	/// only on the copy it is called on.
	/// </summary>
	public struct ReceivedBuffer
	{
		public const int BUFFER_SIZE = 4096;
		public byte[] Buffer;
		public int ToReceive;
		public MemoryStream BufStream;

		public ReceivedBuffer(int toRec)
		{
			Buffer = new byte[BUFFER_SIZE];
			ToReceive = toRec;
			// The stream grows with what arrives, not with the length the peer announced.
			BufStream = new MemoryStream();
		}

		/// <summary> освобождение памяти </summary>
		public void Dispose()
		{
			Buffer = null;
			ToReceive = 0;
			Close();
			if(BufStream!=null) BufStream.Close();
		}

		/// <summary> закрытие потока приема без прерывания сокета </summary>
		public void Close() 
		{ 
			if (BufStream != null && BufStream.CanWrite) 
				BufStream.Close(); 
		}

	}
}
