/*
 * Turns exception reports into JSON and posts each one to a fixed bug-report endpoint on a
 * background thread. A report carries a version number and the fields marked for DataContract
 * serialization. The sender checks IsValid, calls Prepare to fill in process data, serializes,
 * then POSTs the UTF-8 bytes. An exception while sending one report is swallowed so the rest are
 * still sent, and valid reports are spaced out by a short pause.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace RentaZo.ExceptionReport
{
    [DataContract()]
    public abstract class ExceptionReportDataBase
    {
        /// <summary>
        /// V is serialized, so the JSON carries the report version; the subclass constructor sets
        /// it.
        /// </summary>
        [DataMember()]
        internal uint V;

        abstract internal bool IsValid();

        /// <summary>
        /// Runs just before serialization to fill in values captured at send time.
        /// </summary>
        abstract internal void Prepare();

        public uint Version => V;

        /// <summary>
        /// Uses the runtime type, so the subclass's members are written, not only the base's. The
        /// stream is rewound to position 0 so the reader gets the whole JSON from the start.
        /// </summary>
        internal string SerializeToJsonString()
        {
            MemoryStream ms = new MemoryStream();
            var serializer = new DataContractJsonSerializer(this.GetType());
            serializer.WriteObject(ms, this);
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            return sr.ReadToEnd();

        }
    }

    [DataContract()]
    public class ExceptionReportDataV1 : ExceptionReportDataBase
    {
        public const uint VersionId = 1;

        [DataMember()]
        public string ExceptionObjectType { get; set; }
        [DataMember()]
        public string Message { get; set; }
        [DataMember()]
        public string StackTrace { get; set; }

        [DataMember()]
        public Version MQVersion { get; set; }

        [DataMember()]
        public int MQEdition { get; set; }

        [DataMember()]
        public string MQUILang { get; set; }

        /// <summary>
        /// Outside code can set this only through SetProcessArch.
        /// </summary>
        [DataMember()]
        public string MQArch { get; private set; }

        [DataMember()]
        public string SerialHash { get; set; }

        [DataMember()]
        public string OS { get; set; }
        [DataMember()]
        public Version OSVersion { get; set; }
        [DataMember()]
        public string OSArch { get; set; }

        [DataMember()]
        public long VisibleMemory { get; set; }
        [DataMember()]
        public long FreeMemory { get; set; }

        [DataMember()]
        public string CpuName { get; set; }
        [DataMember()]
        public string NetFxVersions { get; set; }



        public ExceptionReportDataV1()
        {
            V = VersionId;
        }

        /// <summary>
        /// A report without a stack trace is skipped by SendReportsImpl_Safe and rejected by
        /// SendReportImpl_Unsafe.
        /// </summary>
        internal override bool IsValid()
        {
            return StackTrace != null;
        }

        public void SetProcessArch()
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, giving "32-bit" or
            // "64-bit".
            MQArch = $"{IntPtr.Size * 8}-bit";
        }

        internal override void Prepare()
        {
            SetProcessArch();
        }

    }


    public class ExceptionReporter
    {
        const string hummingbirdUrl = "https://bugreports.example/BugService/";

        public static void SendReportAsync(ExceptionReportDataBase Report )
        {
            SendReportAsync(new ExceptionReportDataBase[] { Report });
        }

        /// <summary>
        /// Returns at once; the enumerable is passed as the thread argument and read on the new
        /// thread.
        /// </summary>
        public static void SendReportAsync(IEnumerable<ExceptionReportDataBase> Reports)
        {
            var Thread = new System.Threading.Thread(delegate (object o)
            {
                SendReportsImpl_Safe((IEnumerable<ExceptionReportDataBase>)o, hummingbirdUrl);
            });
            Thread.Start(Reports);
        }


        internal static void SendReportsImpl_Safe(IEnumerable<ExceptionReportDataBase> reports, string url)
        {
            foreach (var report in reports)
            {
                if (report.IsValid())
                {
                    try
                    {
                        SendReportImpl_Unsafe(report, url);
                    }
                    catch
                    {
                        //There isn't much we can do about this -- who would write an reader for the reports??
                    }

                    // A 100 ms pause follows each valid report, whether it was sent or failed;
                    // invalid reports skip it.
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Throws on a null report, an empty url or an invalid report, and lets network errors
        /// propagate to the caller.
        /// </summary>
        internal static void SendReportImpl_Unsafe(ExceptionReportDataBase report, string url)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            if (!report.IsValid())
            {
                throw new InvalidOperationException("report not valid");
            }

            report.Prepare();

            string data = report.SerializeToJsonString();

            byte[] memoryBuf = System.Text.Encoding.UTF8.GetBytes(data);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.KeepAlive = false;
            req.Proxy = WebRequest.DefaultWebProxy;
            // The system default proxy authenticates with the current user's credentials.
            req.Proxy.Credentials = CredentialCache.DefaultCredentials;
            // Uses the byte count, not the string length, because a UTF-8 character can take
            // several bytes.
            req.ContentLength = memoryBuf.Length;
            req.Method = "POST";

            using (Stream write = req.GetRequestStream())
            {
                write.Write(memoryBuf, 0, memoryBuf.Length);
                write.Flush();
                write.Close();
            }

            // The response is fetched only to complete the request, and it is disposed without
            // being read; an HTTP error status makes GetResponse throw.
            using (var resp = req.GetResponse().GetResponseStream())
            {

            }
        }
    }
}
