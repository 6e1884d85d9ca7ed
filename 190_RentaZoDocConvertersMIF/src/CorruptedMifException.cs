// Written from its callers (no part holds it): the MIF filter's stages throw it when the MIF text does not parse or lacks
// the pages and text flows a document has; MifConverter turns it into its "corrupted file" message.
using System;

namespace RentaZo.DocConverters.MIF
{
    [Serializable]
    internal class CorruptedMifException : Exception
    {
        public CorruptedMifException()
            : base("The MIF file is corrupted.")
        {
        }

        public CorruptedMifException(string message)
            : base(message)
        {
        }
    }
}
