/*
 * Pairs a file id with an optional suggested file name; leaving out the name in the constructor
 * stores null in SuggestedFileName.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class FileResult
    {
        [DataMember]
        public Guid FileId;

        [DataMember]
        public string SuggestedFileName;

        public FileResult(Guid fileId, string suggestedFileName = null)
        {
            FileId = fileId;
            SuggestedFileName = suggestedFileName;
        }
    }
}
