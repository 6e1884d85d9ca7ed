namespace RentaZo.Networking.Client.AsiaOnlineMT {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Comparer class for work unit displayed record. 
    /// </summary>
    /// <typeparam name="T">It can be serveral types. AOWorkUnitDisplayedRecord, ...</typeparam>
    public class AOWorkUnitDisplayedRecordComparer<T> : IComparer<T> where T:AOWorkUnitDisplayedRecord 
    {
        #region IComparer<T> 成员

        /// <summary>
        /// Orders records by start time, earliest first; x and y must not be null, since JobStarted
        /// is read without a check.
        /// </summary>
        public int Compare(T x, T y) {
            return x.JobStarted.CompareTo(y.JobStarted);
        }

        #endregion
    }
}
