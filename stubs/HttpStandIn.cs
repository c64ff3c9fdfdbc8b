// Stand-in code: the small HTTP GET loop that the SMS gateway and dipping API stand-ins share.
// It listens on 127.0.0.1 only and answers each request with the text that the stand-in works out.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Stubs
{
    public static class HttpStandIn
    {
        public static HttpListener Serve(int port, Func<NameValueCollection, string> answer)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread loop = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    string rawUrl = context.Request.RawUrl;
                    int mark = rawUrl.IndexOf('?');
                    byte[] body = Encoding.UTF8.GetBytes(answer(HttpUtility.ParseQueryString(mark < 0 ? "" : rawUrl.Substring(mark + 1))));
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            loop.IsBackground = true;
            loop.Start();
            return listener;
        }
    }
}
