/*
 * Sends exception reports to a fixed bug-report service on a separate thread. Both SendReportAsync
 * overloads end by starting a new thread on thrStart with a sequence of reports. That thread walks
 * the reports in order, skips any that fail IsValid, calls Prepare, serializes the report to JSON
 * and POSTs it as UTF-8 bytes in its own request.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Json;



namespace RentaZo.ExceptionReport
{
    public class ExceptionReporter
    {
        const string hummingbirdUrl = "https://bugreports.example/BugService/";

        static ParameterizedThreadStart thrStart = (object o) =>
        {
            string url = hummingbirdUrl;
            // The try sits inside the loop, so a failed send drops only that report and the loop
            // goes on to the next one.
            foreach (ExceptionReportDataBase report in (IEnumerable<ExceptionReportDataBase>)o)
            {
                if (report.IsValid())
                {
                    try
                    {
                        Thread.Sleep(100); // slow down a little bit, just to be polite
                        report.Prepare();
                        byte[] data = Encoding.UTF8.GetBytes(report.SerializeToJsonString());

                        var request = (HttpWebRequest)WebRequest.Create(url);
                        request.KeepAlive = false;

                        request.Proxy = WebRequest.DefaultWebProxy;
                        request.Proxy.Credentials = CredentialCache.DefaultCredentials;

                        request.ContentLength = data.Length;
                        request.Method = "POST";
                        using (Stream os = request.GetRequestStream())
                        {
                            os.Write(data, 0, data.Length);
                            os.Flush();
                            os.Close();
                        }
                        // Waits for the server's reply, then opens the response stream and
                        // disposes it without reading it.
                        var response = request.GetResponse();
                        using (var s = response.GetResponseStream())
                        {
                        }
                    }
                    catch
                    {
                        // don't take us down for this.
                    }
                }
            }
        };

        public static void SendReportAsync(ExceptionReportDataBase Report)
        {
            SendReportAsync(new ExceptionReportDataBase[] { Report });
        }

        public static void SendReportAsync(IEnumerable<ExceptionReportDataBase> Reports)
        {
            // The new thread isn't marked IsBackground, so it can keep the process alive until its
            // sends finish.
            var t = new Thread(thrStart);
            t.Start(Reports);
        }

    }
}
