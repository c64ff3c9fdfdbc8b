/*
 * Downloads a URL's body as text, retrying after any exception up to a set number of attempts.
 */
using System;
using System.Net;
using System.IO;

namespace Common.Business.Components
{
    class WebRequestor
    {
        /// <summary>
        /// Holds the response body after a success, or the last exception's message and stack trace
        /// after a failed attempt.
        /// </summary>
        public string Contents = "";

        public int MaxAttempts = 1;

        public WebRequestor(int maxAttempts)
        {
            Contents = "";
            MaxAttempts = maxAttempts;
        }

        /// <summary>
        /// Each attempt builds a fresh request, and 20 seconds becomes a 20000 ms timeout. Attempts
        /// follow each other without delay, and a MaxAttempts of zero or less returns false without
        /// touching Contents.
        /// </summary>
        public bool Connect<MyWebRequest, MyWebResponse>(string url, double seconds)
            where MyWebRequest : WebRequest
            where MyWebResponse : WebResponse
        {
            int numAttempts = 0;
            bool RetVal = false;

            TimeSpan t = TimeSpan.FromSeconds(seconds);
            double milliseconds = t.TotalMilliseconds;

            MyWebResponse response = null;

            while (numAttempts < this.MaxAttempts)
            {
                try
                {
                    // If WebRequest.Create returns a type other than MyWebRequest, the cast throws
                    // and counts as a failed attempt.
                    MyWebRequest request = (MyWebRequest)WebRequest.Create(url);
                    request.Timeout = Convert.ToInt32(milliseconds);
                    response = (MyWebResponse)request.GetResponse();

                    StreamReader reader = new StreamReader(response.GetResponseStream());
                    this.Contents = reader.ReadToEnd();

                    reader.Close();
                    response.Close();

                    RetVal = true;
                    break;
                }
                catch (Exception ex)
                {
                    this.Contents = ex.Message + " " + ex.StackTrace;
                    numAttempts++;
                }
                finally
                {
                    if(response != null)
                        response.Close();
                }
            }

            return RetVal;
        }
    }
}
