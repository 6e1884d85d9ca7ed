/*
 * Declares a window that pages through a memory's entries, with items read by position within the
 * window. It can be moved to an absolute start or by an offset, searched, flagged, and edited
 * through queued TMOperations.
 */
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
    public interface IQueryWindow : ITryDisposable, ILifecycleManaged
    {
        int WindowSize { get; }

        int AllCount { get; }

        uint FirstNewEntryID { get; }

        /// <summary>
        /// The index is a position within the window, not in the whole list.
        /// </summary>
        IQueryWindowItem this[int windowPosition]
        {
            get;
        }

        /// <summary>
        /// MoveTo takes an absolute start position, while Move shifts by a relative offset.
        /// </summary>
        void MoveTo(int newStartPos);

        void Move(int offset);

        SearchResult FindNext(SearchSettingsTM searchSettings, string text, int lastSegmPos);

        bool IsAtBeginning();

        bool IsAtEnd();

        void AddOperation(TMOperation operation);

        void SetFlags(TMOperation operation);

        void FilterFlags(bool on);

        void LoadFlags(string user);

        int[] GetLegacyIDsToDelete(int[] positions, bool isInclusive);
    }
}
