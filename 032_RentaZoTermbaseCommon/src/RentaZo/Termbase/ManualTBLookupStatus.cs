/*
 * Public mutable counter and error flag, starting at zero and false.
 */
namespace RentaZo.Termbase
{
    public class ManualTBLookupStatus
    {
        public int processedTBs = 0;
        public bool errorOccured = false;
    }
}
