/*
 * Orders broadcast messages newest first. An instant message is placed by its Created time, and
 * any other message by its From value, so a non-instant message must have From set or reading
 * From.Value throws.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Client.BroadcastMessages
{
    public class BroadcastMessageComparer : IComparer<BroadcastMessageDisplay>
    {
        private BroadcastMessageComparer() { }

        public static BroadcastMessageComparer Instance = new BroadcastMessageComparer();

        /// <summary>
        /// A negative result puts x first, because every comparison is y against x. On a tie in the
        /// first key, instant messages come first because their finish key is DateTime.MaxValue;
        /// for example, an instant message created at 10:00 ties with a scheduled one whose From is
        /// 10:00, and the instant one wins. A remaining tie falls back to the newer Created first.
        /// </summary>
        public int Compare(BroadcastMessageDisplay x, BroadcastMessageDisplay y)
        {
            var xSort = x.IsInstant ? x.Created : x.From.Value;
            var ySort = y.IsInstant ? y.Created : y.From.Value;

            var xFinish = x.IsInstant ? DateTime.MaxValue : x.From.Value;
            var yFinish = y.IsInstant ? DateTime.MaxValue : y.From.Value;

            var result = 0;
            result = ySort.CompareTo(xSort);

            if (result == 0)
            {
                result = yFinish.CompareTo(xFinish);
            }

            if (result == 0)
            {
                result = y.Created.CompareTo(x.Created);
            }

            return result;
        }
    }

}
