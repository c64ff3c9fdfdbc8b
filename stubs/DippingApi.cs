// Stand-in for the dipping API that DippingManager.callDippingAPI calls over HTTP GET.
// It is not the real API: it checks the login it is given and finds the number's telco in a small
// prefix table read from a data file (prefixes.csv: countryid,prefix,TelcoID,ZID,OrderEmail,SiteID).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace Stubs
{
    public static class DippingApi
    {
        public static HttpListener Start(int port, string user, string pass, string tablePath)
        {
            string[] table = File.ReadAllLines(tablePath);
            return HttpStandIn.Serve(port, query => Answer(query, user, pass, table));
        }

        private static string Answer(NameValueCollection query, string user, string pass, string[] table)
        {
            if (query["username"] != user || query["password"] != pass)
                return "0,refused login";
            string msisdn = query["msisdn"] ?? "";
            string found = null;
            int longest = 0;
            foreach (string row in table)
            {
                string[] fields = row.Split(',');
                if (fields.Length == 6 && fields[0] == query["countryid"] && msisdn.StartsWith(fields[1]) && fields[1].Length > longest)
                {
                    longest = fields[1].Length;
                    found = String.Join(",", fields, 2, 4);
                }
            }
            return found == null ? "0,unknown number" : "1,redirect," + found;
        }
    }
}
