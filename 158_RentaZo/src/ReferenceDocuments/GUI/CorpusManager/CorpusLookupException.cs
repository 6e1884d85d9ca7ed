/*
 * Exception that carries a lookup error message together with the reported exception type name in
 * OriginalType. The serialization constructor and GetObjectData read and write OriginalType under
 * the same key, so the value survives serialization round trips.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
    [Serializable]
    public class CorpusLookupException : Exception
    {
        public CorpusLookupException(string message, string originalType) : base(message)
        {
            OriginalType = originalType;
        }

        protected CorpusLookupException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            OriginalType = info.GetString(nameof(OriginalType));
        }

        public string OriginalType { get; init; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(OriginalType), OriginalType);
            base.GetObjectData(info, context);
        }
    }
}
