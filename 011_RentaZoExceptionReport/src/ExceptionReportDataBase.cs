/*
 * Defines the versioned base for exception reports. Each subclass sets V, checks itself in IsValid
 * and fills derived fields in Prepare, and SerializeToJsonString turns it into the JSON text that
 * the sender posts.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace RentaZo.ExceptionReport
{
    [DataContract]
    public abstract class ExceptionReportDataBase
    {
        [DataMember]
        internal uint V;
        internal abstract bool IsValid();
        internal abstract void Prepare();

        public uint Version
        {
            get { return V; }
        }

        internal string SerializeToJsonString()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // GetType() returns the runtime subclass, so that subclass's data members are
                // written along with V.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(GetType());
                ser.WriteObject(ms, this);
                // Rewinds the stream so the reader starts at the written JSON and not at its end.
                ms.Position = 0;
                var sr = new StreamReader(ms);
                return sr.ReadToEnd();
            }
        }
    }
}
