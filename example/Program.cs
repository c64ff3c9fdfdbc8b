/*
 * Runs each job of the library once and prints one numbered line per job, taking logins and
 * folders from the application config (mesUsername, mesPassword, ExportDirectory, errLogPath). The
 * steps depend on their order. The export folder is created before exporting. HttpContext.Current
 * gets a session before mySession is used and is cleared afterwards. Every file that is read,
 * uploaded or zipped is written just before that step.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Common.Business.Components;

namespace Example
{
    // Calls each job of the library once and prints what comes back.
    // The SMS gateway, dipping API and transaction-id server are the stand-ins in stubs/, started by run.sh.
    public static class Program
    {
        private const string GatewayUrl = "http://127.0.0.1:18601/push";
        private const int TransactionIdPort = 18603;

        public static void Main()
        {
            CommonBC bc = new CommonBC();
            string user = ConfigurationManager.AppSettings.Get("mesUsername");
            string pass = ConfigurationManager.AppSettings.Get("mesPassword");

            DataTable table = new DataTable();
            table.Columns.Add("Msisdn");
            table.Columns.Add("Message");
            // The comma and double space show the CSV escaping: a comma is written as ';' and a
            // run of whitespace as one space, so the row is exported as 'Hello; world'.
            table.Rows.Add("60121234567", "Hello,  world");
            ArrayList columns = new ArrayList();
            columns.Add(new Business.Entities.Report { HeaderName = "Message text", ColumnName = "Message" });
            // If this folder is missing, ExportFile returns an empty name instead of a zip name.
            bc.FolderCreator(ConfigurationManager.AppSettings.Get("ExportDirectory"));
            // Each call returns the name of the zip left in the export folder: daily_ plus 14
            // digits plus .csv.zip, or monthly.csv.zip without the digits. Passing 'NULL' writes
            // no description line.
            Console.WriteLine("1 export: " + bc.ExportFile("daily", table, "NULL") + ", " + bc.ExportFileWithNoAppendedDate("monthly", table, "Monthly")
                + ", " + bc.ExportFile("listed", table, "NULL", columns));

            Console.WriteLine("2 push MY: " + bc.PushPremiumMTMY(user, pass, "1", "60121234567", "32000", "Hello MY", "1", "NEWS", "", "0", "m1", GatewayUrl));
            // The seventh argument is sent as telcoid. Telcoid 1 is also sent with apitype=3, and
            // telcoid 2 with apitype=0.
            Console.WriteLine("2 push SG: " + bc.PushPremiumMTSG(user, pass, "1", "6591234567", "72000", "Hello SG", "1", "PROMO", "", "0", "m2", GatewayUrl));
            // PushBulkMT takes no login. Type 5 sends the text as UCS-2 hex, so 'Hello' arrives as
            // 00480065006C006C006F.
            Console.WriteLine("2 push bulk UCS-2: " + bc.PushBulkMT("5", "60131234567", "33000", "Hello", "2", "", "", "0", "m3", GatewayUrl));

            DippingManager dipping = new DippingManager();
            // getDippingTelcoID gives just the telco id, or '0' on a refused login, while
            // callDippingAPI returns the API's whole answer line.
            Console.WriteLine("3 dipping telco of 60131234567: " + dipping.getDippingTelcoID("60131234567") + ", API answer: " + dipping.callDippingAPI("60161234567", "1"));

            MTID mtid = new MTID();
            // The first two ids come from the clock, and the second ends in the number's last
            // seven digits. The last two each read a 4-byte id over TCP, so they are consecutive,
            // or -1 when no server answers.
            Console.WriteLine("4 ids: " + mtid.Generate() + ", " + mtid.Generate("60121234567") + ", from server: " + mtid.Generate("127.0.0.1", TransactionIdPort)
                + ", by name: " + mtid.GenerateByServerName("localhost", TransactionIdPort));

            string cipher = CommonBC.Encrypt("secret");
            string hashed = CryptorEngine.Encrypt("secret", true);
            Console.WriteLine("5 encrypt: " + cipher + " -> " + CommonBC.Decrypt(cipher) + ", " + hashed + " -> " + CryptorEngine.Decrypt(hashed, true));

            Converter converter = new Converter();
            int discarded;
            // Only the discarded count is kept. For '0A-F' the '-' is skipped and the lone last
            // 'F' has no partner, giving one byte 0x0A and a count of 2.
            Converter.GetBytes("0A-F", out discarded);
            Console.WriteLine("6 hex: " + converter.UcsToHex("Hi") + ", " + converter.ThaiToHex("สวัสดี") + " -> " + converter.HextoUcs(converter.ThaiToHex("สวัสดี"))
                + ", " + bc.HexEncode("Hi") + ", discarded " + discarded + ", 'f' is hex: " + Converter.IsHexDigit('f'));

            Console.WriteLine("7 checks: " + new InputValidator().IsNumeric("123") + ", " + InputValidator.IsChar("Ali Bin") + ", " + InputValidator.MapQuery("O'Neil")
                + ", '" + InputValidator.NoNullString(null) + "', " + InputValidator.ToDateTime("14-12-2026").ToString("yyyy-MM-dd") + ", " + bc.IsDate("14-12-2026") + ", " + bc.IsDate("2026/12/14", "yyyy/MM/dd"));

            string errLogPath = ConfigurationManager.AppSettings.Get("errLogPath");
            CommonLogger.LogToFile("example.txt", errLogPath, "example log line");
            Console.WriteLine("8 log: " + File.ReadAllLines(errLogPath + "example.txt")[0]);

            Console.WriteLine("9 scripts: " + bc.getUrl() + " " + bc.getUrl("report.aspx") + " " + bc.getUrl("report.aspx", "_blank"));

            File.WriteAllText("example.ini", "[server]\nhost=127.0.0.1\n");
            Console.WriteLine("10 readINI: " + bc.readINI("example.ini"));

            // mySession keeps its values in HttpContext.Current.Session, so a context with an
            // in-process session has to be attached first.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("example", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            mySession.LoginID = "u01";
            mySession.WrongAttempt = 1;
            Console.WriteLine("11 session: " + HttpContext.Current.Session["LoginID"] + ", wrong attempts " + mySession.WrongAttempt);
            HttpContext.Current = null;

            File.WriteAllText("upload.txt", "host-a\n");
            FileUploadHandler upload = new FileUploadHandler();
            upload.SetByteFile(upload.ConvertFileToByteArray("upload.txt"), FileUploadHandler.FileType.Host);
            FileUploadHandler back = upload.Deserialize(upload.Serialize());
            Console.WriteLine("12 upload: " + back.strFileName + ", " + back.iByteSize + " bytes, user " + back.sUsername + ", password " + CryptorEngine.Decrypt(back.sPassword, true));

            Directory.CreateDirectory("zip");
            File.WriteAllText("zip/notes.txt", "zipped notes");
            // ZipFiles makes zip/notes.zip and deletes notes.txt. UnZipFiles with true extracts
            // into unzipped and deletes the zip, so each run starts again from the notes.txt
            // written above.
            Console.WriteLine("13 zip: " + upload.ZipFiles("zip", "zip", "notes.txt", "pw") + ", unzip: " + upload.UnZipFiles("zip/notes.zip", "unzipped", "pw", true)
                + ", " + File.ReadAllText("unzipped/notes.txt"));
        }
    }
}
