/*
 * Supplies the name, guid and per-role edit time that timelog entries use for a document.
 */
using System;
using System.Linq;
using RentaZo.Translation;
using RentaZo.CoreStructures;

namespace RentaZo.Project.LTTimeLogging
{
    public static class TranslationDocumentTimeLoggingExtensions
    {
        public static String GetLoggingName(this ReadOnlyDocumentCore translation)
        {
            return translation.DocumentName;
        }

        public static Guid GetLoggingGuid(this ReadOnlyDocumentCore translation)
        {
            return translation.DocumentGuid;
        }

        /// <summary>
        /// Sums the editing time from each row's commit info for the given role, skipping rows
        /// without one, and only then divides by 60,000, treating the sum as milliseconds. Integer
        /// division drops the remainder, so rows of 90,000 and 60,000 give 2 minutes.
        /// </summary>
        public static int CalculateEditTimeInMinutes(this ReadOnlyDocumentCore translation, ushort role)
        {
            var editingTime = 0;
            foreach (var row in translation.Rows.Cast<TranslationRow>())
            {
                var rowCommit = row.Decoration.GetCommitInfo(role);
                if (rowCommit != null)
                {
                    editingTime += rowCommit.EditingTime;
                }
            }
            const int millisecondsPerMinute = 1000 * 60;
            editingTime /= millisecondsPerMinute;
            return editingTime;
        }
    }
}
