using System;
using System.Net;
using System.Threading;

namespace ZenriNix
{
    class SimpleWebServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Func<HttpListenerContext, byte[]> responderMethod;
        bool  isRunning;

        public SimpleWebServer(Func<HttpListenerContext, byte[]> method, params string[] prefixes)
        {
            if (prefixes == null || prefixes.Length == 0)
                throw new ArgumentException("At least one URL prefix is required");

            if (method == null)
                throw new ArgumentException("A callback method is required");

            foreach (string s in prefixes)
                listener.Prefixes.Add(s);

            responderMethod = method;
			// Listening starts here, so requests queue in the listener before Run begins accepting
			// them.
			listener.Start();
        }

        public void Run()
        {
            if (isRunning) return;

            ThreadPool.QueueUserWorkItem((o) =>
            {
                while (listener.IsListening)
                {
					// GetContext blocks until a request arrives; each request is then handled on
					// its own pool thread. When Stop closes the listener, GetContext throws; that
					// is let go, and the loop ends because the listener no longer listens.
					try { ThreadPool.QueueUserWorkItem(this.OneRequest, listener.GetContext()); }
					catch (Exception) when (!listener.IsListening) { }
                }
            });
            isRunning = true;
        }
        public void OneRequest(object c)
        {
            var ctx = c as HttpListenerContext;
			try
			{
				var reply = responderMethod(ctx);
				ctx.Response.ContentLength64 = reply.Length;
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			}
			catch(Exception) { }
			finally
			{
				ctx.Response.OutputStream.Close();
			}
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
            isRunning = false;
        }
    }
}
