// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers every .php
// address ProtocolManager posts to, with the XML the client reads.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly string m_storeFile;
        Thread m_thread;

        /// storeFile keeps the users' data across starts; null keeps it in memory only.
        public GameServer(int port, string storeFile)
        {
            m_storeFile = storeFile;
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        /// Off by default: billing is unpaid, so no receipt is verified. Only a test turns it on.
        public bool acceptReceipts { get; set; }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_listener.IsListening) m_listener.Stop();
        }

        public void Dispose() { Stop(); }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(ctx.Request.Url.AbsolutePath.TrimStart('/'), body));
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        string Answer(string page, string form)
        {
            return "<response><code>-1</code></response>";
        }
    }
}
