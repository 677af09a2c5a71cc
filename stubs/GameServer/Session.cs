// Stand-in for the game's servers, which are not in the repo: one client connection to the publish, game or combat
// server, framed as the client's SocketManager frames it.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using LitJson;

namespace GameServer
{
    public enum ServerKind
    {
        Publish,
        Game,
        Combat,
    }

    /// <summary>
    /// One connection. Every message is a 4-byte body length, a 4-byte message id (both big-endian) and the body: the
    /// message's fields as JSON. Each request is handed to its handler under Server.Sync; Send may be called from any
    /// thread.
    /// </summary>
    public class Session
    {
        public readonly Server Server;
        public readonly ServerKind Kind;
        /// <summary>The account logged in on this connection (set by the login handlers), null before.</summary>
        public Account Account;
        /// <summary>Values a handler keeps for this connection (e.g. the combat login's game id).</summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly object m_sendLock = new object();

        public Session(Server server, ServerKind kind, TcpClient client)
        {
            Server = server;
            Kind = kind;
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
        }

        /// <summary>
        /// Sends one message; false when the connection is gone.
        /// </summary>
        public bool Send(int msgId, JsonData body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body == null ? "{}" : body.ToJson());
            byte[] frame = new byte[8 + data.Length];
            _WriteInt(frame, 0, data.Length);
            _WriteInt(frame, 4, msgId);
            Buffer.BlockCopy(data, 0, frame, 8, data.Length);
            try
            {
                lock (m_sendLock)
                {
                    m_stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Close()
        {
            try { m_client.Close(); } catch (Exception) { }
        }

        internal void Run()
        {
            byte[] head = new byte[8];
            try
            {
                while (_ReadAll(head))
                {
                    int length = _ReadInt(head, 0);
                    int msgId = _ReadInt(head, 4);
                    byte[] body = new byte[length];
                    if (!_ReadAll(body))
                    {
                        break;
                    }
                    string text = Encoding.UTF8.GetString(body);
                    lock (Server.Sync)
                    {
                        Server.Handlers.Dispatch(this, msgId, JsonMapper.ToObject(string.IsNullOrEmpty(text) ? "{}" : text));
                    }
                }
            }
            catch (Exception)
            {
                // The connection was closed.
            }
            Close();
            Server.Closed(this);
        }

        private bool _ReadAll(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = m_stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private static void _WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int _ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}
