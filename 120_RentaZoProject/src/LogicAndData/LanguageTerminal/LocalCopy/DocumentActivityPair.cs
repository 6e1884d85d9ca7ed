/*
 * Immutable value that pairs a document identifier with the activity assigned on it.
 * GetTimeBasedAssignments builds arrays of these from the hourly assignments.
 */
using System;
using RentaZo.Controls.LanguageTerminal.PersistedData;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal struct DocumentActivityPair
    {
        public readonly LTLocalCopyData.Activities Activity;
        public readonly Guid DocumentId;

        public DocumentActivityPair(Guid documentId, LTLocalCopyData.Activities activity)
        {
            DocumentId = documentId;
            Activity = activity;
        }
    }
}
