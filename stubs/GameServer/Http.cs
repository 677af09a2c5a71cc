// Stand-in for the game's servers, which are not in the repo: the HTTP gate lookup and the update root.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// Answers GET at the "Public" path with the publish gate ({gate1, gate2, gate3}, "ip:port") and GET under the
    /// "Update" path with the file of that name in the Update folder (404 when there is none).
    /// </summary>
    public class Http
    {
        private readonly Server m_server;
        private readonly string m_gatePath;
        private readonly string m_updatePath;

        public Http(Server server, string gatePath, string updatePath)
        {
            m_server = server;
            m_gatePath = gatePath.TrimEnd('/');
            m_updatePath = updatePath;
        }

        internal void Serve(HttpListener listener)
        {
            try
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    try
                    {
                        _Answer(context);
                    }
                    catch (Exception)
                    {
                        // The client went away.
                    }
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        private void _Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            if (path.TrimEnd('/') == m_gatePath)
            {
                body = Encoding.UTF8.GetBytes("{\"gate1\":\"" + m_server.Host + ":" + m_server.PublishPort + "\",\"gate2\":\"\",\"gate3\":\"\"}");
            }
            else if (path.StartsWith(m_updatePath))
            {
                string root = Path.GetFullPath(m_server.UpdateFolder);
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path.Substring(m_updatePath.Length))));
                if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
            }
            context.Response.StatusCode = body != null ? 200 : 404;
            if (body != null)
            {
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }
    }
}
