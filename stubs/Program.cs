// Stand-in program: starts the SMS gateway, dipping API and transaction-id server stand-ins on 127.0.0.1 and keeps them up.
using System;
using System.IO;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 8)
            {
                Console.Error.WriteLine("usage: Stubs.exe gatewayPort gatewayUser gatewayPass outboxFile dippingPort dippingUser dippingPass tidPort");
                return 2;
            }
            SmsGateway.Start(int.Parse(args[0]), args[1], args[2], args[3]);
            DippingApi.Start(int.Parse(args[4]), args[5], args[6], Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prefixes.csv"));
            TransactionIdServer.Start(int.Parse(args[7]), 1);
            Console.WriteLine("stand-ins listening on 127.0.0.1: gateway " + args[0] + ", dipping " + args[4] + ", transaction ids " + args[7]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
