/*
 * Flat, settable view of one document's handoff state for display, sortable through CompareTo.
 * Each instance carries its own SortDimension and SortOrder, and CompareTo uses the settings of
 * the instance it is called on, so all items in one list should share the same settings for a
 * consistent order. Each dimension compares one field first and falls back to LanguageShortName
 * when that field ties. Descending reverses the sign of either result.
 */
using System;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    public class HandoffDocumentInfoGui : IComparable<HandoffDocumentInfoGui>
    {
        public string DocumentName { get; set; }
        public bool DocumentIsView { get; set; }
        public string LanguageShortName { get; set; }
        public HandoffDeliveryStatus DeliveryStatus { get; set; }
        public string CurrentAssignmentUserName { get; set; }
        public string PreviousAssignmentUserName { get; set; }
        public DateTime DeliveryDeadline { get; set; }
        public HandoffDocumentInfoSortDimension SortDimension { get; set; }
        public HandoffDocumentInfoSortOrder SortOrder { get; set; }

        /// <summary>
        /// Leaves DeliveryStatus, SortDimension and SortOrder at their defaults, and
        /// DeliveryDeadline becomes DateTime.MinValue.
        /// </summary>
        public HandoffDocumentInfoGui(string documentName, bool documentIsView, string languageShortName, string currentAssignmentUserName, string previousAssignmentUserName)
        {
            DocumentName = documentName;
            DocumentIsView = documentIsView;
            LanguageShortName = languageShortName;
            CurrentAssignmentUserName = currentAssignmentUserName;
            PreviousAssignmentUserName = previousAssignmentUserName;
        }

        /// <summary>
        /// Delegates to the full constructor with a null previous user.
        /// </summary>
        public HandoffDocumentInfoGui(string documentName, bool documentIsView, string languageShortName,
            HandoffDeliveryStatus deliveryStatus, string currentAssignmentUserName,
            DateTime deliveryDeadline, HandoffDocumentInfoSortDimension sortDimension, HandoffDocumentInfoSortOrder sortOrder)
            : this(documentName, documentIsView, languageShortName, deliveryStatus, currentAssignmentUserName, null, deliveryDeadline, sortDimension, sortOrder)
        { }

        public HandoffDocumentInfoGui(string documentName, bool documentIsView, string languageShortName,
            HandoffDeliveryStatus deliveryStatus, string currentAssignmentUserName, 
            string previousAssignmentUserName, DateTime deliveryDeadline, 
            HandoffDocumentInfoSortDimension sortDimension, HandoffDocumentInfoSortOrder sortOrder)
        {
            DocumentName = documentName;
            DocumentIsView = documentIsView;
            LanguageShortName = languageShortName;
            DeliveryStatus = deliveryStatus;
            CurrentAssignmentUserName = currentAssignmentUserName;
            PreviousAssignmentUserName = previousAssignmentUserName;
            DeliveryDeadline = deliveryDeadline;
            SortDimension = sortDimension;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// other must not be null. The compared fields of this instance, LanguageShortName
        /// included, must not be null either, because CompareTo is called on them. A null string on
        /// other is ordered before any string.
        /// </summary>
        public int CompareTo(HandoffDocumentInfoGui other)
        {
            switch (SortDimension)
            {
                // string.CompareTo is culture-sensitive, so names are ordered by the current
                // culture rather than by ordinal character codes.
                case HandoffDocumentInfoSortDimension.DocumentName:
                    // If document names are identical, then sort by language code (stable sort):
                    if (DocumentName.CompareTo(other.DocumentName) == 0)
                        return LanguageShortName.CompareTo(other.LanguageShortName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                    // Ascending returns the string comparison as it is, and Descending multiplies
                    // it by -1. Example: "A" against "B" gives a negative value, so "A" comes
                    // first ascending and after "B" descending.
                    return DocumentName.CompareTo(other.DocumentName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                // Statuses are compared by their enum member names as text, so the order is
                // alphabetical by name and not by numeric value.
                case HandoffDocumentInfoSortDimension.Status:
                    // If the two states are identical, then sort by language code (stable sort):
                    if (DeliveryStatus.ToString().CompareTo(other.DeliveryStatus.ToString()) == 0)
                        return LanguageShortName.CompareTo(other.LanguageShortName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                    // Uses the same name-based comparison as the tie test above, so equal statuses
                    // never reach this line.
                    return DeliveryStatus.ToString().CompareTo(other.DeliveryStatus.ToString()) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                // Only CurrentAssignmentUserName is compared, and PreviousAssignmentUserName plays
                // no part in any dimension.
                case HandoffDocumentInfoSortDimension.UserName:
                    // If usernames are identical, then sort by language code (stable sort):
                    if (CurrentAssignmentUserName.CompareTo(other.CurrentAssignmentUserName) == 0)
                        return LanguageShortName.CompareTo(other.LanguageShortName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                    return CurrentAssignmentUserName.CompareTo(other.CurrentAssignmentUserName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                // DateTime comparison orders by time value, so earlier deadlines come first when
                // ascending.
                case HandoffDocumentInfoSortDimension.Deadline:
                    // If dates are identical, then sort by language code (stable sort):
                    if (DeliveryDeadline.CompareTo(other.DeliveryDeadline) == 0)
                        return LanguageShortName.CompareTo(other.LanguageShortName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                    // Descending puts the latest deadline first, and equal deadlines were already
                    // settled by language above.
                    return DeliveryDeadline.CompareTo(other.DeliveryDeadline) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                // Any SortDimension value not listed above sorts the same way as DocumentName,
                // including the language tie-break.
                default:
                    // Should not happen.
                    if (DocumentName.CompareTo(other.DocumentName) == 0)
                        return LanguageShortName.CompareTo(other.LanguageShortName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
                    return DocumentName.CompareTo(other.DocumentName) * (SortOrder == HandoffDocumentInfoSortOrder.Descending ? -1 : 1);
            }
        }
    }
}
