/*
 * Declares a read-only entry as seen in a query window: its list position, key, entry and state
 * flags.
 */
namespace RentaZo.TranslationMemory.Common
{
    public interface IQueryWindowItem
    {

        int ListPosition
        {
            get;
        }

        int Key
        {
            get;
        }

        TMEntry Entry
        {
            get;
        }

        /// <summary>
        /// Marks the item that heads a cluster of duplicates.
        /// </summary>
        bool DupClusterHead
        {
            get;
        }

        bool Modified
        {
            get
            ;
        }

        bool Flagged
        {
            get;
        }
    }
}
