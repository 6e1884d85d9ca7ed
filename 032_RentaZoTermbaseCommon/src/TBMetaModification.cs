/*
 * Records one change to a named meta field as old and new text.
 */
namespace RentaZo.Termbase.Common
{
    public class TBMetaModification
    {
        public string MetaName;
        public string NewValue;
        public string OldValue;
    }
}
