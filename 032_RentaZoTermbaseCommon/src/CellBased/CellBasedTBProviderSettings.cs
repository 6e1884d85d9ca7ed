/*
 * Holds a StreamWriter that is passed in through the constructor and exposed as a public field.
 */
using System.IO;

namespace RentaZo.Termbase.Common.CellBased
{
    public class CellBasedTBProviderSettings
    {
        public StreamWriter WriterToUse;

        public CellBasedTBProviderSettings(StreamWriter writerToUse)
        {
            WriterToUse = writerToUse;
        }
    }
}
