/*
 * Runs one framed TCP connection across two threads. Connect starts a background thread that
 * connects with a timeout and then reads frames into a locked queue. Meanwhile the main thread
 * watches CurState, writes with Send and drains the queue with TryReceive. The worker keeps
 * checking that m_client still holds the client it started with, so after Close or a new Connect
 * an old thread ends without touching the state. A link lost on either side goes through _Lost and
 * leaves the state Disconnected.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// One TCP connection to a server. Each message goes out and comes in as a 4-byte length of
    /// the body, a 4-byte message id (both big-endian) and the body: the message's fields as JSON.
    /// Connecting and reading run on a worker thread; what arrives waits in a queue until the
    /// main thread takes it with TryReceive, so handlers always run on the main thread.
    /// </summary>
    public class SocketManager
    {
        public enum State
        {
            Idle,
            Connecting,
            Connected,
            ConnectFailed,
            Disconnected,
        }

        public struct Packet
        {
            public int msgId;
            public string body;
        }

        private SocketManagerType m_type;
        private string m_ip;
        private int m_port;
        private TcpClient m_client = null;
        private NetworkStream m_stream = null;
        private Thread m_thread = null;
        private volatile State m_state = State.Idle;
        private Queue<Packet> m_received = new Queue<Packet>();
        /// <summary>
        /// Keeps two Send calls from interleaving their frames on the stream.
        /// </summary>
        private object m_sendLock = new object();

        public SocketManagerType Type { get { return m_type; } }
        public string Ip { get { return m_ip; } }
        public int Port { get { return m_port; } }
        public State CurState { get { return m_state; } }

        public SocketManager(SocketManagerType type)
        {
            m_type = type;
        }

        public bool Isconnected()
        {
            return m_state == State.Connected;
        }

        /// <summary>
        /// Starts connecting; CurState turns Connected or ConnectFailed when the attempt ends.
        /// </summary>
        public void Connect(string ip, int port, int timeoutMs)
        {
            // Dropping the previous client first makes its worker see a different m_client and
            // stop quietly.
            Close();
            m_ip = ip;
            m_port = port;
            m_state = State.Connecting;
            TcpClient client = new TcpClient();
            m_client = client;
            // The client is captured rather than read from m_client, so the worker can tell later
            // whether it was replaced.
            m_thread = new Thread(() => _Run(client, ip, port, timeoutMs));
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public bool Send(int msgId, string body)
        {
            // Frames go out only while Connected; otherwise nothing is sent or kept for later.
            if (m_state != State.Connected)
            {
                return false;
            }

            // A null body goes out empty. Example: body "hi" with msgId 258 makes the 10-byte
            // frame 00 00 00 02, 00 00 01 02, 'h', 'i'.
            byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
            byte[] frame = new byte[8 + data.Length];
            _WriteInt(frame, 0, data.Length);
            _WriteInt(frame, 4, msgId);
            Buffer.BlockCopy(data, 0, frame, 8, data.Length);
            try
            {
                lock (m_sendLock)
                {
                    m_stream.Write(frame, 0, frame.Length);
                    m_stream.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                // A failed write is treated as a lost link.
                _Lost();
                return false;
            }
        }

        public bool TryReceive(out Packet packet)
        {
            // Locked because the worker may enqueue at the same time; each call takes at most one
            // packet, oldest first.
            lock (m_received)
            {
                if (m_received.Count > 0)
                {
                    packet = m_received.Dequeue();
                    return true;
                }
            }
            packet = default(Packet);
            return false;
        }

        /// <summary>
        /// Closes the connection on purpose; no disconnect is reported for it.
        /// </summary>
        public void Close()
        {
            // m_client is cleared before closing, so the worker's checks fail and it reports
            // neither ConnectFailed nor Disconnected for this close.
            TcpClient client = m_client;
            m_client = null;
            m_stream = null;
            if (client != null)
            {
                try { client.Close(); } catch (Exception) { }
            }
            m_state = State.Idle;
            lock (m_received)
            {
                // Unread packets are dropped so they can't be taken as part of a later connection.
                m_received.Clear();
            }
        }

        private void _Run(TcpClient client, string ip, int port, int timeoutMs)
        {
            NetworkStream stream;
            try
            {
                IAsyncResult ar = client.BeginConnect(ip, port, null, null);
                // WaitOne is false when timeoutMs runs out, and Connected is false when the
                // attempt ended in failure. The failure is reported only if this client is still
                // current.
                if (!ar.AsyncWaitHandle.WaitOne(timeoutMs) || !client.Connected)
                {
                    client.Close();
                    if (m_client == client) m_state = State.ConnectFailed;
                    return;
                }
                client.EndConnect(ar);
                // Turns off Nagle's algorithm so small frames leave at once.
                client.NoDelay = true;
                stream = client.GetStream();
            }
            catch (Exception)
            {
                if (m_client == client) m_state = State.ConnectFailed;
                return;
            }

            // A Close or new Connect ran during the attempt, so the fresh socket is closed. The
            // state, now owned by the newer call, is left as it is.
            if (m_client != client)
            {
                client.Close();
                return;
            }
            // The stream is set before the state, so a Send that sees Connected also finds a
            // stream.
            m_stream = stream;
            m_state = State.Connected;

            byte[] head = new byte[8];
            try
            {
                while (m_client == client)
                {
                    // Each pass reads the 8-byte header, then exactly length body bytes; a zero
                    // length gives an empty body. A peer close breaks the loop, even mid-frame,
                    // and an exception from a closed client ends it through the catch.
                    if (!_ReadAll(stream, head, 8))
                    {
                        break;
                    }
                    int length = _ReadInt(head, 0);
                    int msgId = _ReadInt(head, 4);
                    byte[] body = new byte[length];
                    if (length > 0 && !_ReadAll(stream, body, length))
                    {
                        break;
                    }
                    Packet packet = new Packet();
                    packet.msgId = msgId;
                    packet.body = Encoding.UTF8.GetString(body);
                    lock (m_received)
                    {
                        m_received.Enqueue(packet);
                    }
                }
            }
            catch (Exception)
            {
            }

            // A loop ended by Close or a newer Connect reports nothing.
            if (m_client == client)
            {
                _Lost();
            }
        }

        private void _Lost()
        {
            TcpClient client = m_client;
            if (client != null)
            {
                try { client.Close(); } catch (Exception) { }
            }
            m_state = State.Disconnected;
        }

        /// <summary>
        /// Read may return fewer bytes than asked, so this loops until count bytes are in; a 0
        /// return means the peer closed.
        /// </summary>
        private static bool _ReadAll(NetworkStream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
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

        /// <summary>
        /// Big-endian, the reverse of _WriteInt: bytes 00 00 01 02 give 256 + 2 = 258.
        /// </summary>
        private static int _ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}
