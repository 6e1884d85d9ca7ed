/*
 * Holds version 1 of an exception report as data members: the exception's type, message and stack
 * trace, the MQ-prefixed fields, operating-system and memory figures, the CPU name and .NET
 * versions. Callers fill the settable properties, and the sender calls IsValid and then Prepare
 * before it serializes the report.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Microsoft.Win32;

namespace RentaZo.ExceptionReport
{
    [DataContract]
    public class ExceptionReportDataV1 : ExceptionReportDataBase
    {
        [DataMember]
        public string ExceptionObjectType { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public Version MQVersion { get; set; }
        [DataMember]
        public int MQEdition { get; set; }
        [DataMember]
        public string MQUILang { get; set; }
        /// <summary>
        /// The setter is private, so outside code can only set this through SetProcessArch, which
        /// Prepare calls.
        /// </summary>
        [DataMember]
        public string MQArch { get; private set; }
        [DataMember]
        public string SerialHash { get; set; }

        [DataMember]
        public string OS { get; set; }
        [DataMember]
        public Version OSVersion { get; set; }
        [DataMember]
        public string OSArch { get; set; }
        [DataMember]
        public Int64 VisibleMemory { get; set; }
        [DataMember]
        public Int64 FreeMemory { get; set; }
        [DataMember]
        public string CpuName { get; set; }

        [DataMember]
        public string NetFxVersions { get; set; }


        public ExceptionReportDataV1()
        {
            V = 1;
        }

        internal override bool IsValid()
        {
            // The sender skips a report that has no stack trace instead of posting it.
            return StackTrace != null;
        }

        public void SetProcessArch()
        {
            // The pointer size gives the process bitness: an IntPtr.Size of 8 yields "64-bit" and
            // a size of 4 yields "32-bit".
            MQArch = String.Format("{0}-bit", IntPtr.Size * 8);
        }

        internal override void Prepare()
        {
            SetProcessArch();
        }
    }
}
