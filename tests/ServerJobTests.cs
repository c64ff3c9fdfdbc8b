/*
 * Drives the push, dipping and transaction-id jobs against local HTTP and TCP servers from the
 * Stubs project. It checks both the answers and what the servers recorded. xUnit builds a new
 * instance for each test, so every test gets a freshly started gateway on 18601 with an empty
 * outbox. Dispose closes that gateway so the next test can bind the port again. TodaysPushLog
 * reads the push log for the current day.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Common.Business.Components;
using Stubs;
using Xunit;

namespace Common.Business.Components.Tests
{
    public class ServerJobTests : IDisposable
    {
        private const string GatewayUrl = "http://127.0.0.1:18601/push";
        private readonly string outbox = Path.GetFullPath("work/outbox.txt");
        private readonly HttpListener gateway;

        public ServerJobTests()
        {
            Directory.CreateDirectory("work");
            // File.Delete does not throw for a missing file but does throw for a missing folder,
            // which is why the folder is made first.
            File.Delete(outbox);
            gateway = SmsGateway.Start(18601, "bulkuser", "bulkpass", outbox);
        }

        public void Dispose()
        {
            gateway.Close();
        }

        private static string TodaysPushLog()
        {
            return File.ReadAllText(ConfigurationManager.AppSettings.Get("pushLogPath") + DateTime.Now.ToString("ddMMyyyy") + "_pushlog.txt");
        }

        [Fact]
        public void EachPushReachesTheGatewayAndReturnsItsAnswer()
        {
            CommonBC bc = new CommonBC();

            Assert.StartsWith("200,accepted,", bc.PushPremiumMTMY("bulkuser", "bulkpass", "1", "60121234567", "32000", "Hello there", "1", "NEWS", "", "0", "m1", GatewayUrl));
            Assert.StartsWith("200,accepted,", bc.PushPremiumMTSG("bulkuser", "bulkpass", "1", "6591234567", "72000", "Promo & more", "2", "PROMO", "", "0", "m2", GatewayUrl));
            Assert.StartsWith("200,accepted,", bc.PushBulkMT("5", "60131234567", "33000", "Hi", "2", "", "", "0", "m3", GatewayUrl));

            // Each outbox line is recipient, sender, type and text. The ampersand in 'Promo &
            // more' arrives intact, and bulk type 5 arrives as UCS-2 hex, with 'Hi' sent as
            // 00480069.
            Assert.Equal(new[] {
                "60121234567\t32000\t1\tHello there",
                "6591234567\t72000\t1\tPromo & more",
                "60131234567\t33000\t5\t00480069" }, File.ReadAllLines(outbox));
        }

        [Fact]
        public void GatewayRefusalsAndAnUnreachableGatewayAreHandedBack()
        {
            CommonBC bc = new CommonBC();

            // Refusals come back as the gateway's own text. Since nothing is accepted, the outbox
            // file is never created.
            Assert.Equal("401,refused login", bc.PushPremiumMTMY("bulkuser", "wrong", "1", "60121234567", "32000", "Hi", "1", "", "", "0", "m4", GatewayUrl));
            Assert.Equal("400,no recipient", bc.PushBulkMT("1", "", "33000", "Hi", "2", "", "", "0", "m5", GatewayUrl));
            Assert.False(File.Exists(outbox));
            // Nothing listens on 18609. The call returns text that is not a 200 answer instead of
            // throwing.
            Assert.DoesNotMatch("^200", bc.PushBulkMT("1", "60121234567", "33000", "Hi", "2", "", "", "0", "m6", "http://127.0.0.1:18609/push"));
        }

        [Fact]
        public void PushLogMasksThePasswordAndPromoTelcosGoWithApiType3()
        {
            CommonBC bc = new CommonBC();
            bc.PushPremiumMTSG("bulkuser", "bulkpass", "1", "6591110001", "72000", "Hi", "1", "", "", "0", "promo-1", GatewayUrl);
            bc.PushPremiumMTSG("bulkuser", "bulkpass", "1", "6591110002", "72000", "Hi", "2", "", "", "0", "promo-2", GatewayUrl);
            bc.PushBulkMT("1", "60121110003", "33000", "Hi", "2", "", "", "0", "bulk-3", GatewayUrl);

            string log = TodaysPushLog();
            // The logged URL has the password masked as ****. Telcoid 1 is sent with apitype=3,
            // while telcoid 2 gets apitype=0.
            Assert.Contains("&pass=****&type=1&msisdn=6591110001&shortcode=72000&text=Hi&telcoid=1&keyword=&apitype=3&price=0&msgid=promo-1", log);
            Assert.Contains("&telcoid=2&keyword=&apitype=0&price=0&msgid=promo-2", log);
            // The bulk push uses to= instead of msisdn= and logs in as bulkuser although no login
            // was passed.
            Assert.Contains("?user=bulkuser&pass=****&type=1&to=60121110003", log);
            Assert.DoesNotContain("bulkpass", log);
        }

        [Fact]
        public void DippingFindsTheTelcoByPrefixAndARefusedLoginGivesZero()
        {
            DippingManager dipping = new DippingManager();
            // DippingManager is given no address or login, so it has to be configured for this
            // port and user. Disposing the listener frees 18602 for the second start.
            using (DippingApi.Start(18602, "dipuser", "dippass", "prefixes.csv"))
            {
                // The result is the TelcoID field of the longest matching prefix row in
                // prefixes.csv.
                Assert.Equal("1", dipping.getDippingTelcoID("60121234567"));
                Assert.Equal("2", dipping.getDippingTelcoID("60131234567"));
                Assert.Equal("1,redirect,3,103,orders3@telco.example,13", dipping.callDippingAPI("60161234567", "1"));
            }
            using (DippingApi.Start(18602, "dipuser", "other", "prefixes.csv"))
            {
                Assert.Equal("0", dipping.getDippingTelcoID("60121234567"));
            }
        }

        [Fact]
        public void TransactionIdsComeInOrderFromTheServerOverIPv4OrIPv6AndMinusOneWithoutIt()
        {
            MTID mtid = new MTID();
            // Starting above 65535 exercises the upper bytes: 70000 is sent as 0x70, 0x11, 0x01,
            // 0x00.
            TcpListener server = TransactionIdServer.Start(18603, 70000);
            try
            {
                Assert.Equal(70000, mtid.Generate("127.0.0.1", 18603));
                Assert.Equal(70001, mtid.Generate("127.0.0.1", 18603));
                Assert.Equal(70002, mtid.GenerateByServerName("localhost", 18603));
            }
            finally
            {
                server.Stop();
            }
            Assert.Equal(-1, mtid.Generate("127.0.0.1", 18603));
            Assert.Equal(-1, mtid.GenerateByServerName("localhost", 18603));

            TcpListener v6 = new TcpListener(IPAddress.IPv6Loopback, 18604);
            v6.Start();
            try
            {
                Task.Run(() => { using (Socket client = v6.AcceptSocket()) client.Send(new byte[] { 5, 1, 0, 0 }); });
                // The bytes 5, 1, 0, 0, read lowest first, give 5 + 1 × 256 = 261, here over an
                // IPv6 address.
                Assert.Equal(261, mtid.Generate("::1", 18604));
            }
            finally
            {
                v6.Stop();
            }
        }
    }
}
