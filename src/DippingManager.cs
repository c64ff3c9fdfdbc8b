/*
 * Looks up a phone number's current carrier through an HTTP service whose address and credentials
 * come from app settings. getDippingTelcoID calls callDippingAPI and takes the third
 * comma-separated field of the reply. callDippingAPI builds the query, sends it through
 * WebRequestor and logs failed or short replies under logPath. Both methods catch every exception
 * and return whatever result they hold at that point.
 */
using System;

namespace Common.Business.Components
{
    public class DippingManager
    {
        private string logPath = appPath + "\\LOG\\";

        private static string appPath = "";

        /// <summary>
        /// return current telcoid
        /// </summary>
        public string getDippingTelcoID(string msisdn)
        {
            String result = "0";
            String callResult = "";
            String telcoid = "0";
            try
            {
                callResult = this.callDippingAPI(msisdn, "1");
                // returned is like this
                // return 1, redirect, [TelcoID],  [ZID], [OrderEmail], [SiteID]
                String[] temp = callResult.Split(',');

                // Example: "1,redirect,7,42" splits into four fields and gives "7", while "500"
                // splits into one field and gives "0". Fields are not trimmed, so a space after a
                // comma stays in the returned id.
                if (temp.Length < 4)
                {
                    telcoid = "0";
                }
                else
                {
                    telcoid = temp[2];
                }

                result = telcoid;
            }
            catch (Exception prob)
            {
                // The exception is logged and the initial "0" is returned.
                CommonLogger.LogException("MESDippingErr.txt", this.logPath, prob);
            }
            return result;
        }

        /// <summary>
        /// return current telco status
        /// </summary>
        public string callDippingAPI(String msisdn, String countryid)
        {
            // 1 + redirect + [TelcoID] + [ZID] + ... , etc
            String result = "";
            String username = System.Configuration.ConfigurationManager.AppSettings.Get("Dipping_User");
            String password = System.Configuration.ConfigurationManager.AppSettings.Get("Dipping_Pass");
            String url = System.Configuration.ConfigurationManager.AppSettings.Get("Dipping_URL");
            // logUrl mirrors url with the password shown as ****, and only logUrl is written to
            // the log files.
            String logUrl = url;

            try
            {
                // Parameters are appended directly, so the Dipping_URL setting must already end
                // with "?" or "&".
                url = url + "username=" + username + "&password=" + password + "&msisdn=" + msisdn + "&countryid=" + countryid;
                logUrl = logUrl + "username=" + username + "&password=****&msisdn=" + msisdn + "&countryid=" + countryid;

                WebRequestor requestor = new WebRequestor(3); // try 3 times only
                try
                {
                    // Each attempt times out after 20 seconds. Connect's boolean is not checked:
                    // when every attempt fails, Contents holds the last exception's message and
                    // stack trace, and that text becomes the result.
                    requestor.Connect<System.Net.WebRequest, System.Net.WebResponse>(url, 20);
                    result = requestor.Contents;
                }
                catch (Exception reqProb)
                {
                    result = "500";
                    // at this point need to log immediately
                    CommonLogger.LogException("DippingFail.txt", this.logPath, reqProb);
                }

                String[] resultResponse = result.Split(',');
                if (resultResponse.Length < 4) // wrong result length
                {
                    // Logging the page URL needs a current HTTP request; outside one this access
                    // throws and control falls to the outer catch.
                    CommonLogger.LogToFile("MESDippingFailed.log", this.logPath, System.Web.HttpContext.Current.Request.Url.ToString());
                    CommonLogger.LogToFile("MESDippingFailed.log", this.logPath, "Dipping Url: " + logUrl + " Dipping Status: " + result);
                }
            }
            catch (Exception prob)
            {
                CommonLogger.LogErrorLine("DippingErr.txt", this.logPath, prob.Message + "\n" + logUrl);
            }
            return result;
        }
    }
}
