/*
 * Walks the entries of a TM query result one at a time, while the query window holds only a slice
 * of them. Two indexes track the cursor, one inside the current window and one across all results,
 * and MoveTo slides the window whenever the cursor crosses its edge. Entries whose key is -1 are
 * skipped in both directions. The Bof and Eof flags mark positions before the first and after the
 * last entry, and each constructor calls MoveFirst before any reads.
 */
using RentaZo.CoreStructures;
using System;
using Tmd = RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.TranslationMemory
{
    public class TMIterator: IDisposable
    {
        /// <summary>
        /// Opens its own query session and window and owns both. If opening them or the first
        /// MoveFirst fails, whatever was already created is disposed and the exception is rethrown.
        /// </summary>
        public TMIterator(
            Tmd.TMEngineType tmType, 
            Guid tmGuid, 
            string tmName, 
            TMEngineWrapper.TranslationMemory tm, 
            bool forLongQuery,
            LifecycleManagedResourceTag tag,
            int preferredWindowSize = DefaultWindowSize,
            Tmd.QueryWindowSortDimension sortDimension = Tmd.QueryWindowSortDimension.Relevance,
            Tmd.QueryWindowSortOrder sortOrder = Tmd.QueryWindowSortOrder.Descending,
            Tmd.QueryFilter queryFilter = null,
            uint duplicateRemovalOptions = (uint)Tmd.DuplicateRemovalOptions.None)
        {
            try
            {
                querySession = TMOperationsHelper.GetQuerySession(tmType, tmGuid, tmName, tm, forLongQuery, false, null, false, 9151314442816847872ul, tag);
                queryWindow = querySession.GetWindow(preferredWindowSize, sortDimension, sortOrder, queryFilter, duplicateRemovalOptions);
                MoveFirst();
            }
            catch 
            {
                if (queryWindow != null)
                {
                    queryWindow.TryDispose();
                }
                if (querySession != null)
                {
                    querySession.TryDispose();
                }
                throw;
            }
        }


        /// <summary>
        /// Wraps an existing window without a session and without taking ownership, so Dispose
        /// leaves the window open.
        /// </summary>
        public TMIterator(Tmd.IQueryWindow qw) : this(null, qw, false) { }


        /// <summary>
        /// When deleteQsAndQwOnDispose is true, the iterator owns both objects; a failing MoveFirst
        /// then disposes only the window and rethrows.
        /// </summary>
        public TMIterator(Tmd.IQuerySession qs, Tmd.IQueryWindow qw, bool deleteQsAndQwOnDispose)
        {
            this.deleteQsAndQwOnDispose = deleteQsAndQwOnDispose;

            querySession = qs;
            queryWindow = qw;
            try
            {
                MoveFirst();
            }
            catch
            {
                if (deleteQsAndQwOnDispose)
                {
                    queryWindow.TryDispose();
                }
                throw;
            }
        }


        public int Count
        {
            get { return queryWindow.AllCount; }
        }


        public void Dispose()
        {
            dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the window and session only when they are owned; later calls do nothing.
        /// </summary>
        private void dispose()
        {
            if (!disposed)
            {
                if (deleteQsAndQwOnDispose)
                {
                    if (queryWindow != null) { queryWindow.TryDispose(); }
                    if (querySession != null) { querySession.TryDispose(); }
                }
            }
            disposed = true;
        }


        public DateTime LastAccessed
        {
            get { return queryWindow.LastAccessed; }
        }


        /// <summary>
        /// The default TMIterator window size.
        /// </summary>
        public const int DefaultWindowSize = 10;

        Tmd.IQuerySession querySession;
        Tmd.IQueryWindow queryWindow;
        readonly bool deleteQsAndQwOnDispose = true;
        /// <summary>
        /// indexWithinWindow points into the current slice and indexWithinAllItems into the whole
        /// result; they advance together until the window has to move.
        /// </summary>
        int indexWithinWindow = 0;
        int indexWithinAllItems = 0;
        bool isBof = true;
        bool isEof = true;
        bool disposed;

        public bool IsBof()
        {
            return isBof;
        }

        public bool IsEof()
        {
            return isEof;
        }


        /// <summary>
        /// An empty window leaves both flags true, so IsEof holds at once. Otherwise the cursor
        /// starts at the first entry and steps past leading entries with key -1.
        /// </summary>
        public void MoveFirst()
        {
            if (!queryWindow.IsAtBeginning())
            {
                queryWindow.MoveTo(0);
            }

            indexWithinWindow = 0;
            indexWithinAllItems = 0;

            isBof = queryWindow.WindowSize == 0;
            isEof = queryWindow.WindowSize == 0;

            if (queryWindow.WindowSize > 0)
            {
                // In LanguageMemory, this is never false.
                while (GetCurrent().Key == -1)
                {
                    MoveNext();
                }
            }
        }

        public void MoveNext()
        {
            if (isEof)
            {
                throw new InvalidOperationException("MoveNext is invalid when IsEof is true.");
            }

            // After MovePrev has stepped off the front, the indexes still point at entry 0, so
            // clearing isBof alone returns to it; this path does not skip key -1 entries.
            if (isBof && queryWindow.AllCount > 0)
            {
                // Special case because we can't move the window to the first item, yet would like to go there.
                isBof = false;
                return;
            }

            do
            {
                // At the window's last slot, the window slides forward. For example, with AllCount
                // 25 and WindowSize 10, leaving entry 9 moves the window to 10 and the slot to 0.
                // Leaving entry 19 targets 20, but 20 exceeds 25 - 10 = 15, so the window moves to
                // 15 and the slot becomes 10 - (25 - 20) = 5, which again holds entry 20.
                if (indexWithinWindow == queryWindow.WindowSize - 1)
                {
                    if (indexWithinAllItems == queryWindow.AllCount - 1)
                    {
                        isEof = true;
                        // Breaking out of the do-while skips the GetCurrent check, which would
                        // throw once isEof is set; the indexes stay on the last entry.
                        break;
                    }
                    else
                    {
                        indexWithinAllItems++;
                        queryWindow.MoveTo(indexWithinAllItems <= queryWindow.AllCount - queryWindow.WindowSize ? indexWithinAllItems : queryWindow.AllCount - queryWindow.WindowSize);
                        indexWithinWindow = indexWithinAllItems <= queryWindow.AllCount - queryWindow.WindowSize ? 0 : queryWindow.WindowSize - (queryWindow.AllCount - indexWithinAllItems);
                    }
                }
                else
                {
                    indexWithinWindow++;
                    indexWithinAllItems++;
                }
            } while (GetCurrent().Key == -1);
        }

        public void MovePrev()
        {
            if (isBof)
            {
                throw new InvalidOperationException("MovePext is invalid when IsBof is true.");
            }

            // Mirrors the MoveNext special case: after MoveNext set isEof, the indexes still point
            // at the last entry.
            if (isEof && queryWindow.AllCount > 0)
            {
                // Special case because we can't move the window to the last item, yet would like to go there.
                isEof = false;
                return;
            }

            do
            {
                // At slot 0, the window slides back so that the new entry sits in its last slot.
                // For example, with WindowSize 10, leaving entry 15 targets 14, giving window
                // start 14 - 10 + 1 = 5 and slot 9. Leaving entry 5 targets 4, which is below 10,
                // so the window goes to 0 and the slot is 4.
                if (indexWithinWindow == 0)
                {
                    if (indexWithinAllItems == 0)
                    {
                        isBof = true;
                        break;
                    }
                    else
                    {
                        indexWithinAllItems--;
                        queryWindow.MoveTo(indexWithinAllItems >= queryWindow.WindowSize ? indexWithinAllItems - queryWindow.WindowSize + 1 : 0);
                        indexWithinWindow = indexWithinAllItems >= queryWindow.WindowSize ? queryWindow.WindowSize - 1 : indexWithinAllItems;
                    }
                }
                else
                {
                    indexWithinWindow--;
                    indexWithinAllItems--;
                }
            } while (GetCurrent().Key == -1);
        }

        public Tmd.TMEntry GetCurrent()
        {
            if (isEof || isBof)
            {
                throw new InvalidOperationException("GetCurrent is invalid when IsEof or IsBof is true");
            }
            else
            {
                Tmd.TMEntry tmEntry = queryWindow[indexWithinWindow].Entry;
                // Unless at least one of the two activation auth codes equals 1, the preceding and
                // following context segments are cleared on the entry before it is returned.
                int authCodeLm = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(109);
                int authCodeAm = RentaZo.Common.Activation.ActivationHandler.GetAuthCode(2000);
                if ((authCodeLm != 1) && (authCodeAm != 1))
                {
                    tmEntry.PrecedingSegment = null;
                    tmEntry.FollowingSegment = null;
                }
                return tmEntry;
            }
        }
    }
}
