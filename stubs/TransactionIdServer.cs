// Stand-in for the transaction-id server that MTID.Generate(IP, port) and GenerateByServerName read over TCP.
// It is not the real server: for each connection it sends the next id as 4 bytes, lowest byte first, then closes.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs
{
    public static class TransactionIdServer
    {
        public static TcpListener Start(int port, int firstId)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread loop = new Thread(() =>
            {
                int next = firstId;
                while (true)
                {
                    Socket client;
                    try { client = listener.AcceptSocket(); }
                    catch (Exception) { return; }
                    client.Send(new byte[] { (byte)next, (byte)(next >> 8), (byte)(next >> 16), (byte)(next >> 24) });
                    client.Close();
                    next++;
                }
            });
            loop.IsBackground = true;
            loop.Start();
            return listener;
        }
    }
}
