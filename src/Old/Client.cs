/*
 * Wraps a TCP socket that exchanges length-prefixed messages through asynchronous Begin/End calls,
 * and reports every outcome through events rather than exceptions. Send(string) turns text into a
 * BinaryWriter payload, and Send(byte[], int, int) writes a 4-byte length followed by that
 * payload. When the payload send completes, RequestSendCallback sets Status to Wait and calls
 * ReceiveAsync to read the reply. ReceiveCallback gathers the 4-byte header in _lenBuffer and
 * allocates a ReceivedBuffer of that size; ReceiveResponseCallback then fills it, raises
 * OnResponseReceived and sets Status to Ready. The header array and _buffer are single fields
 * shared by every read, and no new read starts after a reply until another send completes or
 * ReceiveAsync is called.
 */
namespace DradeZa.Old
{
    using DradeZa.Json;
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public class Client
    {
        /// <summary>
        /// The reply being assembled; ReceiveCallback replaces it for each message, and it is
        /// disposed once complete or on Close.
        /// </summary>
        private ReceivedBuffer _buffer;
        /// <summary>
        /// The 4-byte length header of the incoming message, filled across partial reads; Close
        /// sets it to null and Connect rebuilds it.
        /// </summary>
        private byte[] _lenBuffer;
        private ClientStatus _status;
        private Socket _socket;
        private string _ID;
        /// <summary>
        /// Holds the last string passed to Send(string).
        /// </summary>
        private string _Request;
        private string _Response;
        private OnConnectEventHandler _onConnect;
        private OnConnectErrorEventHandler _onConnectError;
        private OnSendEventHandler _onSend;
        private OnRequestSentEventHandler _onRequestSent;
        private OnResponseReceivedEvendHandler _onResponseReceived;
        private OnErrorEventHandler _onError;
        private OnDisconnectEventHandler _onDisconnect;
        private OnStatusChangedEventHandler _onStatusChanged;

        /// <summary>
        /// Like every event here, the accessors only combine into the private field, and each raise
        /// checks that field for null first.
        /// </summary>
        public event OnConnectEventHandler OnConnect
        {
            add
            {
                _onConnect += value;
            }
            remove
            {
                _onConnect -= value;
            }
        }

        public event OnConnectErrorEventHandler OnConnectError
        {
            add
            {
                _onConnectError += value;
            }
            remove
            {
                _onConnectError -= value;
            }
        }

        public event OnDisconnectEventHandler OnDisconnect
        {
            add
            {
                _onDisconnect += value;
            }
            remove
            {
                _onDisconnect -= value;
            }
        }

        public event OnErrorEventHandler OnError
        {
            add
            {
                _onError += value;
            }
            remove
            {
                _onError -= value;
            }
        }

        public event OnRequestSentEventHandler OnRequestSent
        {
            add
            {
                _onRequestSent += value;
            }
            remove
            {
                _onRequestSent -= value;
            }
        }

        public event OnResponseReceivedEvendHandler OnResponseReceived
        {
            add
            {
                _onResponseReceived += value;
            }
            remove
            {
                _onResponseReceived -= value;
            }
        }

        public event OnSendEventHandler OnSend
        {
            add
            {
                _onSend += value;
            }
            remove
            {
                _onSend -= value;
            }
        }

        public event OnStatusChangedEventHandler OnStatusChanged
        {
            add
            {
                _onStatusChanged += value;
            }
            remove
            {
                _onStatusChanged -= value;
            }
        }

        /// <summary>
        /// Creates an unconnected IPv4 TCP socket; ID stays null here, unlike in the Socket
        /// constructor.
        /// </summary>
        public Client()
        {
            this._lenBuffer = new byte[4];
            this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        /// <summary>
        /// Wraps an existing socket and gives the client a fresh GUID string as ID.
        /// </summary>
        public Client(Socket s)
        {
            this._socket = s;
            this._lenBuffer = new byte[4];
            this.ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Closes the socket, passing any SocketException to OnError, then disposes the reply
        /// buffer if one was allocated.
        /// </summary>
        public void Close()
        {
            if (this._socket != null)
            {
                try
                {
                    this._socket.Close();
                }
                catch (SocketException exception)
                {
                    if (this._onError != null)
                    {
                        this._onError(this, exception);
                    }
                }
            }
            if (this._buffer.Buffer != null)
            {
                this._buffer.Dispose();
            }
            // Nulling the socket and header lets a later Connect build both anew; only the
            // disconnect, request-sent and response-received handlers are dropped, the other
            // handlers stay attached.
            this._socket = null;
            this._lenBuffer = null;
            this._onDisconnect = null;
            this._onRequestSent = null;
            this._onResponseReceived = null;
        }

        /// <summary>
        /// Parses the address as an IP literal, not a host name, and starts an asynchronous connect
        /// whose result arrives in ConnectCallback; a SocketException while starting goes to
        /// OnConnectError.
        /// </summary>
        public void Connect(string ipAddress, int port)
        {
            try
            {
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(ipAddress), port);
                // After Close or Disconnect the socket is null, and a closed socket can't
                // reconnect, so a new socket and header buffer are made.
                if (this._socket == null)
                {
                    this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    this._lenBuffer = new byte[4];
                }
                this._socket.BeginConnect(remoteEP, new AsyncCallback(this.ConnectCallback), null);
            }
            catch (SocketException exception)
            {
                if (this._onConnectError != null)
                {
                    this._onConnectError(this, exception);
                }
            }
        }

        /// <summary>
        /// Completes the connect; OnConnect gets the Connected value at that moment, and a failed
        /// connect is passed to OnConnectError instead.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                this._socket.EndConnect(ar);
                if (this._onConnect != null)
                {
                    this._onConnect(this, this.Connected);
                }
            }
            catch (SocketException exception)
            {
                if (this._onConnectError != null)
                {
                    this._onConnectError(this, exception);
                }
            }
        }

        /// <summary>
        /// Does nothing unless connected; the socket is closed and nulled so the next Connect
        /// creates a fresh one, then OnDisconnect is raised with a null exception. Unlike Close,
        /// handlers and buffers are kept.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (this.Connected)
                {
                    this._socket.Close();
                    this._socket = null;
                    if (this._onDisconnect != null)
                    {
                        this._onDisconnect(this, null);
                    }
                }
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
            }
        }

        /// <summary>
        /// Probes the link by sending zero bytes in blocking mode: a SocketException makes it
        /// return false and is passed to OnError. The finally block always leaves the socket
        /// non-blocking, whatever mode it had before.
        /// </summary>
        public bool IsSocketStillConnected()
        {
            bool flag = true;
            try
            {
                try
                {
                    byte[] buffer = new byte[1];
                    this._socket.Blocking = true;
                    this._socket.Send(buffer, 0, SocketFlags.None);
                }
                catch (SocketException exception)
                {
                    flag = false;
                    if (this._onError != null)
                    {
                        this._onError(this, exception);
                    }
                }
            }
            finally
            {
                this._socket.Blocking = false;
            }
            return flag;
        }

        /// <summary>
        /// Completes the 4-byte header send; it raises no event of its own, and only errors reach
        /// OnError.
        /// </summary>
        private void LengthSendCallback(IAsyncResult ar)
        {
            try
            {
                this._socket.EndSend(ar);
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
            }
        }

        /// <summary>
        /// Completes a header read. The state object is the count of header bytes read so far; it
        /// is null on the first read from ReceiveAsync, which counts as 0.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                int num = this._socket.EndReceive(ar);
                // Zero bytes means the peer closed the connection. With a disconnect handler the
                // event is raised; without one, the thrown exception is caught by the general
                // catch below, so either way the method stops.
                if (num == 0)
                {
                    if (this._onDisconnect != null)
                    {
                        this._onDisconnect(this, null);
                        return;
                    }
                    else if (4 != num)
                    {
                        throw new Exception();
                    }
                }
                // The length may come in parts: the rest is read into the same header.
                int received = (ar.AsyncState is int ? (int)ar.AsyncState : 0) + num;
                // Example: if 3 bytes arrive first, received is 3 and one more byte is asked for
                // at offset 3 with state 3; when it arrives, received becomes 4 and the header is
                // complete.
                if (received < this._lenBuffer.Length)
                {
                    this._socket.BeginReceive(this._lenBuffer, received, this._lenBuffer.Length - received, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), received);
                    return;
                }
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
                if (this._onDisconnect != null)
                {
                    this._onDisconnect(this, null);
                }
                return;
            }
            catch (ObjectDisposedException)
            {
                // Reached when Close or Disconnect closed the socket while the read was pending;
                // nothing is reported.
                return;
            }
            catch (NullReferenceException)
            {
                // Reached when Close or Disconnect nulled the socket or header in the meantime.
                return;
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                // Decodes the header in the machine's byte order, the same order
                // BitConverter.GetBytes uses in Send; for example, bytes 10 00 00 00 give 10 on a
                // little-endian machine.
                int length = BitConverter.ToInt32(this._lenBuffer, 0);
                // A negative length is reported through OnError with a default SocketException,
                // and no further read is started, so the client stops listening.
                if (length < 0)
                {
                    if (this._onError != null)
                    {
                        this._onError(this, new SocketException());
                    }
                    return;
                }
                this._buffer = new ReceivedBuffer(length);
                // Each read asks for no more than the buffer's size and no more than the bytes
                // still due, so bytes of a following message are not consumed.
                this._socket.BeginReceive(this._buffer.Buffer, 0, Math.Min(this._buffer.Buffer.Length, this._buffer.ToReceive), SocketFlags.None, new AsyncCallback(this.ReceiveResponseCallback), null);
            }
            catch (SocketException exception2)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception2);
                }
            }
        }

        /// <summary>
        /// Appends each chunk to BufStream and lowers ToReceive by the bytes read; when ToReceive
        /// reaches 0 or below, the reply is complete.
        /// </summary>
        private void ReceiveResponseCallback(IAsyncResult ar)
        {
            try
            {
                int num2 = this._socket.EndReceive(ar);
                if (num2 > 0)
                {
                    this._buffer.BufStream.Write(this._buffer.Buffer, 0, num2);
                    this._buffer.ToReceive -= num2;
                    if (this._buffer.ToReceive <= 0)
                    {
                        if (this._onResponseReceived != null)
                        {
                            // Rewinds the stream so handlers read the reply from its start; the
                            // buffer is disposed right after they return, so they must copy
                            // anything they keep.
                            this._buffer.BufStream.Position = 0L;
                            this._onResponseReceived(this, this._buffer);
                        }
                        // Ready is set even with no handler attached; no new header read starts
                        // here, so the next reply is only read after another send.
                        this.Status = ClientStatus.Ready;
                        this._buffer.Dispose();
                    }
                    else
                    {
                        // Only the rest of this message is asked for, so the next one stays unread.
                        Array.Clear(this._buffer.Buffer, 0, this._buffer.Buffer.Length);
                        this._socket.BeginReceive(this._buffer.Buffer, 0, Math.Min(this._buffer.Buffer.Length, this._buffer.ToReceive), SocketFlags.None, new AsyncCallback(this.ReceiveResponseCallback), null);
                    }
                }
                else if (this._onDisconnect != null)
                {
                    // The peer closed the connection before the whole message came.
                    this._onDisconnect(this, null);
                }
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
                if (this._onDisconnect != null)
                {
                    this._onDisconnect(this, null);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Starts reading a new message's 4-byte header from offset 0; the null state tells
        /// ReceiveCallback that none of it has arrived yet.
        /// </summary>
        public void ReceiveAsync()
        {
            try
            {
                this._socket.BeginReceive(this._lenBuffer, 0, this._lenBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), null);
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
            }
        }

        /// <summary>
        /// Runs when the payload send completes. Status is set to Wait before EndSend, so
        /// OnStatusChanged fires even when the send then fails. On success OnRequestSent gets the
        /// payload byte count, which excludes the 4-byte header, and the reply read starts.
        /// </summary>
        private void RequestSendCallback(IAsyncResult ar)
        {
            try
            {
                this.Status = ClientStatus.Wait;
                int num = this._socket.EndSend(ar);
                if (this._onRequestSent != null)
                {
                    this._onRequestSent(this, num);
                }
                this.ReceiveAsync();
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
            }
        }

        /// <summary>
        /// Serializes the request with Converter.Serialize and sends the resulting string.
        /// </summary>
        public void Send(Request request)
        {
            this.Send(Converter.Serialize(request));
        }

        /// <summary>
        /// A null or empty string is not sent; OnError receives a default SocketException instead.
        /// </summary>
        public void Send(string request)
        {
            if (string.IsNullOrEmpty(request))
            {
                if (this._onError != null)
                {
                    this._onError(this, new SocketException());
                }
            }
            else
            {
                this.Request = request;
                // BinaryWriter.Write(string) writes its own 7-bit-encoded length before the UTF-8
                // bytes. Example: "abc" becomes 4 bytes, a 3 and then the three letters, so Send
                // sends a header of 4 followed by those 4 bytes.
                BinaryWriter writer = new BinaryWriter(new MemoryStream());
                writer.Write(this.Request);
                writer.Close();
                // ToArray still works on a closed MemoryStream, which is why the writer can be
                // closed first.
                byte[] data = ((MemoryStream)writer.BaseStream).ToArray();
                writer.BaseStream.Close();
                this.Send(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Sends length as a 4-byte header in the machine's byte order, then the bytes of data from
        /// index to index+length. If not connected, OnError gets a default SocketException and
        /// nothing is sent.
        /// </summary>
        public void Send(byte[] data, int index, int length)
        {
            try
            {
                if (!this.Connected)
                {
                    if (this._onError != null)
                    {
                        this._onError(this, new SocketException());
                    }
                }
                else
                {
                    // The header send is issued before the payload send so the receiver reads the
                    // length first; the header's completion only reports errors, while the
                    // payload's completion starts the reply read.
                    this._socket.BeginSend(BitConverter.GetBytes(length), 0, 4, SocketFlags.None, new AsyncCallback(this.LengthSendCallback), null);
                    this._socket.BeginSend(data, index, length, SocketFlags.None, new AsyncCallback(this.RequestSendCallback), null);
                }
            }
            catch (SocketException exception)
            {
                if (this._onError != null)
                {
                    this._onError(this, exception);
                }
            }
        }

        /// <summary>
        /// False when Close or Disconnect has nulled the socket, and the null reference is never
        /// touched.
        /// </summary>
        public bool Connected
        {
            get
            {
                return ((this._socket != null) && this._socket.Connected);
            }
        }

        /// <summary>
        /// When not connected it returns IPAddress.None with port 0 rather than null.
        /// </summary>
        public IPEndPoint EndPoint
        {
            get
            {
                if ((this._socket != null) && this._socket.Connected)
                {
                    return (IPEndPoint)this._socket.RemoteEndPoint;
                }
                return new IPEndPoint(IPAddress.None, 0);
            }
        }

        public string ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        public string Request
        {
            get
            {
                return this._Request;
            }
            set
            {
                this._Request = value;
            }
        }

        public string Response
        {
            get
            {
                return this._Response;
            }
            set
            {
                this._Response = value;
            }
        }

        public ClientStatus Status
        {
            get
            {
                return this._status;
            }
            // Each assignment raises OnStatusChanged, even when the value doesn't change; only the
            // send and receive callbacks set it.
            private set
            {
                this._status = value;
                if (this._onStatusChanged != null)
                {
                    this._onStatusChanged(this._status);
                }
            }
        }

        public delegate void OnConnectEventHandler(Client sender, bool connected);

        public delegate void OnConnectErrorEventHandler(Client sender, SocketException ex);

        /// <summary>
        /// Every raise of this event in the class passes null for ex.
        /// </summary>
        public delegate void OnDisconnectEventHandler(Client sender, SocketException ex);

        public delegate void OnErrorEventHandler(Client sender, SocketException ex);

        public delegate void OnRequestSentEventHandler(Client sender, int sent);

        /// <summary>
        /// The buffer passed to handlers is disposed as soon as they return.
        /// </summary>
        public delegate void OnResponseReceivedEvendHandler(Client sender, ReceivedBuffer e);

        public delegate void OnSendEventHandler(Client sender, int sent);

        public delegate void OnStatusChangedEventHandler(ClientStatus status);
    }
}
