/*
 * Carries a maximum event count, a skip count and an optional search term for notification item
 * queries.
 */
using System.Runtime.CompilerServices;

namespace RentaZo.Networking.Common.ServerProject.DocumentEmailNotifications
{
    public class DocumentNotificationItemFilter
    {
        /// <summary>
        /// The constructor always reassigns this field, so its parameter default, also -1, is the
        /// value that takes effect.
        /// </summary>
        public readonly int MaxEventCount = -1;
        public readonly int SkipCount;
        public readonly string Term;

        public DocumentNotificationItemFilter(          
            int maxEventCount               = -1,
            int skipCount                   = 0,
            string term                     = null            
            )
        {
            this.MaxEventCount = maxEventCount;
            this.SkipCount = skipCount;
            this.Term = term;
        }
    }
}
