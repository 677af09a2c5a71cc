// Stand-in for the game's servers, which are not in the repo: the table of message id → handler.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Handles one request: reads the body, changes the player state, answers on the session.
    /// </summary>
    public delegate void Handler(Session session, JsonData body);

    /// <summary>
    /// A file of handlers of one domain (login, store, …): Register puts its ids in the table. The server makes one of
    /// every class of this assembly that implements it, at its start.
    /// </summary>
    public interface IHandlers
    {
        void Register(Server server);
    }

    /// <summary>
    /// The dispatch table: one handler for each server and message id. A request with no handler gets no answer.
    /// </summary>
    public class Dispatcher
    {
        private readonly Dictionary<long, Handler> m_table = new Dictionary<long, Handler>();
        private Action<Session> m_closed;
        private Action<Session> m_gameLogin;

        /// <summary>
        /// Sets the handler of a request id on one server.
        /// </summary>
        public void On(ServerKind kind, int msgId, Handler handler)
        {
            long key = _Key(kind, msgId);
            if (m_table.ContainsKey(key))
            {
                throw new InvalidOperationException(kind + " message " + msgId + " has two handlers");
            }
            m_table[key] = handler;
        }

        /// <summary>
        /// Adds an action run when a connection closes.
        /// </summary>
        public void OnClosed(Action<Session> action)
        {
            m_closed += action;
        }

        /// <summary>
        /// Adds an action run when a player has logged in on the game server (after its answer): the notices of the
        /// player's state that the server pushes.
        /// </summary>
        public void OnGameLogin(Action<Session> action)
        {
            m_gameLogin += action;
        }

        internal void GameLogin(Session session)
        {
            if (m_gameLogin != null) m_gameLogin(session);
        }

        internal void RegisterAll(Server server)
        {
            foreach (Type type in typeof(Dispatcher).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(IHandlers).IsAssignableFrom(type))
                {
                    ((IHandlers)Activator.CreateInstance(type)).Register(server);
                }
            }
        }

        internal void Dispatch(Session session, int msgId, JsonData body)
        {
            Handler handler;
            if (!m_table.TryGetValue(_Key(session.Kind, msgId), out handler))
            {
                Console.WriteLine("GameServer: no handler for " + session.Kind + " message " + msgId);
                return;
            }
            try
            {
                handler(session, body);
            }
            catch (Exception ex)
            {
                Console.WriteLine("GameServer: " + session.Kind + " message " + msgId + " " + body.ToJson() + ": " + ex.Message);
            }
        }

        internal void Disconnected(Session session)
        {
            if (m_closed != null) m_closed(session);
        }

        private static long _Key(ServerKind kind, int msgId)
        {
            return ((long)kind << 32) | (uint)msgId;
        }
    }
}
