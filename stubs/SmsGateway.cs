// Stand-in for the SMS gateway that CommonBC.PushPremiumMTMY, PushPremiumMTSG and PushBulkMT call over HTTP GET.
// It is not the real gateway: it checks the account it is given, appends each accepted message
// (recipient, sender, type, text as received) to an outbox file, and answers with a status line.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace Stubs
{
    public static class SmsGateway
    {
        private static readonly object outboxLock = new object();
        private static int accepted = 0;

        public static HttpListener Start(int port, string user, string pass, string outboxPath)
        {
            return HttpStandIn.Serve(port, query => Answer(query, user, pass, outboxPath));
        }

        private static string Answer(NameValueCollection query, string user, string pass, string outboxPath)
        {
            if (query["user"] != user || query["pass"] != pass)
                return "401,refused login";
            string recipient = query["to"] ?? query["msisdn"];
            if (String.IsNullOrEmpty(recipient))
                return "400,no recipient";
            string sender = query["from"] ?? query["shortcode"];
            lock (outboxLock)
            {
                File.AppendAllText(outboxPath, recipient + "\t" + sender + "\t" + query["type"] + "\t" + query["text"] + Environment.NewLine);
                accepted++;
                return "200,accepted," + accepted;
            }
        }
    }
}
