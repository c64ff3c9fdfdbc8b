/*
 * Checks that CommonLogger writes under the errLogPath setting and creates the folder when needed,
 * that FolderCreator makes a folder, and that mySession stores its values in the current HTTP
 * session. errLogPath is joined to file names directly, so the setting must end with a path
 * separator. The session test attaches a hand-built context to the static HttpContext.Current and
 * clears it in finally, since other code in the same run reads that static.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Common.Business.Components;
using Xunit;

namespace Common.Business.Components.Tests
{
    public class SessionAndLogTests
    {
        [Fact]
        public void LogLinesLandInErrLogPathWhoseFolderIsCreated()
        {
            string errLogPath = ConfigurationManager.AppSettings.Get("errLogPath");
            // The folder is deleted first so that the log calls have to create it themselves.
            if (Directory.Exists(errLogPath))
                Directory.Delete(errLogPath, true);

            CommonLogger.LogToFile("jobs.txt", errLogPath, "plain line");
            // This overload takes no folder, yet it still writes to errLogPath, as its message
            // shows.
            CommonLogger.LogToFile("jobs.txt", new InvalidOperationException("by errLogPath"));
            // The extra text is written after 'SQL: '.
            CommonLogger.LogToFile("jobs.txt", new InvalidOperationException("with sql"), "select 1");
            CommonLogger.LogException("jobs.txt", errLogPath, new ArgumentException("logged exception"));
            // This call is checked last because it ends the file with just its text and a newline.
            CommonLogger.LogErrorLine("jobs.txt", errLogPath, "bare error line");
            new CommonBC().FolderCreator(errLogPath + "made");

            string log = File.ReadAllText(errLogPath + "jobs.txt");
            Assert.Contains(" plain line", log);
            Assert.Contains("ExceptionMessage: by errLogPath", log);
            Assert.Contains("SQL: select 1", log);
            Assert.Contains("ExceptionMessage: logged exception", log);
            Assert.EndsWith("bare error line" + Environment.NewLine, log);
            Assert.True(Directory.Exists(errLogPath + "made"));
        }

        [Fact]
        public void MySessionKeepsTheUsersValuesInTheSession()
        {
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            HttpSessionStateContainer session = new HttpSessionStateContainer("s1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            try
            {
                DataTable groups = new DataTable();
                mySession.LoginID = "u01";
                mySession.LoginName = "Ali";
                mySession.deptID = "D7";
                mySession.WrongAttempt = 2;
                mySession.LastLoginDate = "13-12-2026";
                mySession.GroupID = "G1";
                mySession.dtUserGroup = groups;
                mySession.dtUser = groups;

                // The keys are the property names, so the session can be read directly.
                Assert.Equal("u01", context.Session["LoginID"]);
                Assert.Equal("Ali", mySession.LoginName);
                Assert.Equal("D7", mySession.deptID);
                Assert.Equal(2, mySession.WrongAttempt);
                Assert.Equal("13-12-2026", context.Session["LastLoginDate"]);
                Assert.Equal("G1", mySession.GroupID);
                // Assert.Same shows the DataTable object itself is stored, not a copy.
                Assert.Same(groups, mySession.dtUserGroup);
                Assert.Same(groups, context.Session["dtUser"]);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
