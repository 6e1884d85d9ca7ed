/*
 * Positional records carrying the parameters of edit-session and translation-memory requests. Each
 * record also has a parameterless constructor that chains to the positional one, so an instance
 * can be built without arguments; value fields then hold their defaults (empty Guid, zero, false)
 * and reference fields such as strings, byte arrays and the query filter are null.
 */
using RentaZo.TranslationMemory.Common;
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
    public record DECreateQueryWindow_REQUEST(Guid editSessionId, int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter, uint duplicateRemovalOptions)
    {
        /// <summary>
        /// A default instance has a window size of zero and no query filter.
        /// </summary>
        public DECreateQueryWindow_REQUEST() : this(default(Guid), 0, default(QueryWindowSortDimension), default(QueryWindowSortOrder), null, 0u)
        {
        }
    }

    public record DEFilterFlags_REQUEST(Guid editSessionId, bool on)
    {
        public DEFilterFlags_REQUEST() : this(default(Guid), false)
        {
        }
    }

    public record DEGetCurrentQueryWindowItem_REQUEST(Guid editSessionId, int pos)
    {
        public DEGetCurrentQueryWindowItem_REQUEST() : this(default(Guid), 0)
        {
        }
    }

    public record DELoadFlags_REQUEST(Guid editSessionId, string user)
    {
        public DELoadFlags_REQUEST() : this(default(Guid), null)
        {
        }
    }

    /// <summary>
    /// Unlike the other requests here, this one identifies a translation memory by Guid rather than
    /// an edit session.
    /// </summary>
    public record DeleteEntry_REQUEST(Guid tmguid, int entryId)
    {
        public DeleteEntry_REQUEST() : this(default(Guid), 0)
        {
        }
    }

    public record DESearch_REQUEST(Guid editSessionId, SearchSettingsTM searchSettings, String whatToSearch, int lastSegmentPos)
    {
        public DESearch_REQUEST() : this(default(Guid), default(SearchSettingsTM), null, 0)
        {
        }
    }

    public record DESetFlags_REQUEST(Guid editSessionId, byte[] tmOperationBytes)
    {
        public DESetFlags_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
