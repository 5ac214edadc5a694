// Stand-in for the NamedPipeWrapper NuGet package, which no registry here serves: a client over
// System.IO.Pipes that connects to the host's pipe server. Each message travels as a 4-byte little-endian
// length followed by the message as UTF-8 XML (XmlSerializer); the host must speak the same format.
// Only the members this solution calls.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace NamedPipeWrapper
{
    /// <summary>
    /// One connection to the server's pipe: reads <typeparamref name="TRead"/> and writes
    /// <typeparamref name="TWrite"/> messages.
    /// </summary>
    public class NamedPipeConnection<TRead, TWrite>
    {
        private readonly PipeStream _stream;
        private readonly XmlSerializer _readSerializer = new XmlSerializer(typeof(TRead));
        private readonly XmlSerializer _writeSerializer = new XmlSerializer(typeof(TWrite));
        private readonly object _writeLock = new object();

        internal NamedPipeConnection(PipeStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// False when the server closed the pipe.
        /// </summary>
        internal bool TryRead(out TRead message)
        {
            message = default;
            var header = new byte[4];
            if (!ReadExactly(header))
                return false;
            var body = new byte[BitConverter.ToInt32(header, 0)];
            if (!ReadExactly(body))
                return false;
            using (var reader = new StringReader(Encoding.UTF8.GetString(body)))
                message = (TRead)_readSerializer.Deserialize(reader);
            return true;
        }

        private bool ReadExactly(byte[] buffer)
        {
            var offset = 0;
            while (offset < buffer.Length)
            {
                var read = _stream.Read(buffer, offset, buffer.Length - offset);
                if (read == 0)
                    return false;
                offset += read;
            }
            return true;
        }

        internal void Write(TWrite message)
        {
            // Written straight as UTF-8 bytes, so the XML declaration names the encoding the bytes are in.
            var stream = new MemoryStream();
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                _writeSerializer.Serialize(writer, message);
            var body = stream.ToArray();
            lock (_writeLock)
            {
                _stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
                _stream.Write(body, 0, body.Length);
                _stream.Flush();
            }
        }
    }

    public class NamedPipeClient<T>
    {
        private readonly string _pipeName;
        private NamedPipeConnection<T, T> _connection;

        public event Action<NamedPipeConnection<T, T>, T> ServerMessage;
        public event Action<NamedPipeConnection<T, T>> Disconnected;
        public event Action<Exception> Error;

        public NamedPipeClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// Connects to the server and listens on a background thread; messages arrive through ServerMessage
        /// on that thread, and Disconnected is raised once the server goes away.
        /// </summary>
        public void Start()
        {
            new Thread(Listen) { IsBackground = true, Name = "NamedPipeClient " + _pipeName }.Start();
        }

        private void Listen()
        {
            try
            {
                // Overlapped I/O: on Windows a synchronous pipe handle would hold a write until the pending read ends.
                using (var stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
                {
                    stream.Connect();
                    _connection = new NamedPipeConnection<T, T>(stream);
                    while (_connection.TryRead(out var message))
                        ServerMessage?.Invoke(_connection, message);
                }
            }
            catch (Exception ex)
            {
                Error?.Invoke(ex);
            }

            Disconnected?.Invoke(_connection);
        }

        public void PushMessage(T message)
        {
            try
            {
                if (_connection == null)
                    throw new InvalidOperationException("Not connected to pipe '" + _pipeName + "'");
                _connection.Write(message);
            }
            catch (Exception ex)
            {
                Error?.Invoke(ex);
            }
        }
    }
}
