/*
 * Produces GUIDs that can be predicted by adding a zero-padded counter to a fixed prefix. It also
 * remembers the last one it produced so that one can be read again.
 */
using System;

namespace RentaZo.DocConverters.XLSX.TUInformationTypes
{
    public class HeaderFooterGuidProvider
    {
        private const string GuidConstant = "382c74c3-721d-4f34-80e5-";
        private long guidNumber;
        private string actualHFG;

        public HeaderFooterGuidProvider()
        {
            this.guidNumber = 0L;
        }

        public Guid NewHeaderFooterGuid()
        {
            // For example, a counter of 0 gives the prefix followed by 000000000000, and a counter
            // of 1 gives the prefix followed by 000000000001.
            this.actualHFG = "382c74c3-721d-4f34-80e5-" + this.guidNumber.ToString().PadLeft(12, '0');
            ++this.guidNumber;
            return Guid.Parse(this.actualHFG);
        }

        /// <summary>
        /// Needs at least one earlier call to NewHeaderFooterGuid, because until then actualHFG is
        /// null.
        /// </summary>
        public Guid GetActualHeaderFooterGuid() => new Guid(this.actualHFG);
    }
}
