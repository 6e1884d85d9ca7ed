using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Registers itself as the deserializer used by ConcordanceItem when the static constructor
    /// runs.
    /// </summary>
    public class TMEntryDeserializer : ITMEntryDeserializer
    {
        static TMEntryDeserializer()
        {
            ConcordanceItem.TMEntryDeserializer = new TMEntryDeserializer();
        }

        /// <summary>
        /// With this static ping method you can assure that the static constructor will really be called.
        /// </summary>
        public static void Ping()
        {
        }

        #region ITMEntryDeserializer Members

        public ITMOrCorpusEntry DeserializeTMEntry(ByteBuffer buf)
        {
            return new TMEntry(buf);
        }

        #endregion
    }
}
