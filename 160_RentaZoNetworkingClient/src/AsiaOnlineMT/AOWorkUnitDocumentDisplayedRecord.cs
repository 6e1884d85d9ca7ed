/*
 * Holds one document's name, status text, AOL status text and error as public fields, all set by
 * the constructor, with no behaviour of its own.
 */
namespace RentaZo.Networking.Client.AsiaOnlineMT {
    using System;
    using RentaZo.Common.AsyncWorkUnit;

    /// <summary>
    /// Document record of work unit. 
    /// </summary>
    public class AOWorkUnitDocumentDisplayedRecord {
#pragma warning disable CS1591
        /// <summary>
        /// Arguments are stored as given, without checks, so null values reach the fields
        /// unchanged.
        /// </summary>
        public AOWorkUnitDocumentDisplayedRecord(string documentName, string status, string aolStatus, XMLSerializableException error) {
            this.DocumentName = documentName;
            this.Status = status;
            this.AOLStatus = aolStatus;
            this.Exception = error;
        }

        public string DocumentName;
        public string Status;
        public string AOLStatus;
        public XMLSerializableException Exception;
#pragma warning restore CS1591
    }
}
