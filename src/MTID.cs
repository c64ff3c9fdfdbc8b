/*
 * Produces numeric ids from the current local time, optionally combined with the end of a phone
 * number, or from four bytes read from a TCP server. The socket methods return -1 when resolving,
 * connecting or reading fails.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.IO;

namespace Common.Business.Components
{
    public class MTID
    {
        public decimal Generate()
        {
            // Thirteen digits of month, day, hour, minute, second and millisecond. A month with a
            // leading zero loses that digit in the decimal, and calls within the same millisecond
            // return the same value.
            string tmp = string.Format("{0:MMddHHmmssfff}", DateTime.Now);
            return Convert.ToDecimal(tmp);
        }

        public decimal Generate(string msisdn)
        {
            if (msisdn.Length > 7)
            {
                // Appends the last seven characters to minute, second and millisecond: at
                // 05:09.123 with "60123456789", "0509123" plus "3456789" gives 5091233456789.
                // Non-digit characters make Convert.ToDecimal throw.
                msisdn = msisdn.Substring(msisdn.Length - 7, 7);
                string tmp = string.Format("{0:mmssfff}", DateTime.Now);
                return Convert.ToDecimal(tmp + msisdn);
            }
            else
                return Generate();
        }

        public int Generate(string IP, int port)
        {
            Socket sock = null;
            try
            {
                IPAddress ipadd = IPAddress.Parse(IP);
                IPEndPoint ep = new IPEndPoint(ipadd, port);

                byte[] buffer = new byte[4];
                sock = new Socket(ipadd.AddressFamily,
                    SocketType.Stream,
                    ProtocolType.Tcp);

                sock.Connect(ep);

                if (!sock.Connected) // If connection has failed then return -1.
                    return -1;

                int receivedPacket = sock.Receive(buffer, buffer.Length, SocketFlags.None);

                // Little-endian: 2<<7 is 256, 2<<15 is 65536 and 2<<23 is 16777216, so bytes
                // {1,2,0,0} give 513. A last byte of 128 or more wraps to a negative int.
                int tid = buffer[0] + buffer[1] * (2 << 7) + buffer[2] * (2 << 15) + buffer[3] * (2 << 23);
                sock.Shutdown(SocketShutdown.Both);
                sock.Close();

                // A single Receive may return fewer than four bytes, and that case yields -1.
                if (receivedPacket == buffer.Length)
                    return tid;
                else
                    return -1;
            }
            catch
            {
                if (sock != null) sock.Close();
                return -1;
            }
        }

        public int GenerateByServerName(string serverName, int port)
        { 
            Socket sock = null;
            try
            {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(serverName);
                // Takes the first resolved address, IPv4 or IPv6, and opens the socket in its
                // family; an empty list throws and yields -1.
                IPAddress ipadd = ipHostInfo.AddressList[0];

                IPEndPoint ep = new IPEndPoint(ipadd, port);

                byte[] buffer = new byte[4];
                int receivedPacket = 0;
                sock = new Socket(ipadd.AddressFamily,
                    SocketType.Stream,
                    ProtocolType.Tcp);

                sock.Connect(ep);

                if (!sock.Connected) // If connection has failed then return -1.
                    return -1;

                receivedPacket = sock.Receive(buffer, buffer.Length, SocketFlags.None);

                int tid = buffer[0] + buffer[1] * (2 << 7) + buffer[2] * (2 << 15) + buffer[3] * (2 << 23);
                sock.Shutdown(SocketShutdown.Both);
                sock.Close();

                if (receivedPacket == buffer.Length)
                    return tid;
                else
                    return -1;
            }
            catch
            {
                if (sock != null) sock.Close();
                return -1;
            }
        }
    }
}
