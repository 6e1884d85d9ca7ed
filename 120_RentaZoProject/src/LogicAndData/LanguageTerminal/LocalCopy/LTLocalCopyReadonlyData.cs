/*
 * Immutable snapshot of one project's local-copy data, kept in LTLocalCopyDataManager's cache and
 * returned to readers. Every field is readonly and set only by a constructor. The nested
 * AssignmentData, Price and ReportCostCalculationInfo types mirror the persisted types, so none of
 * these fields can be reassigned after construction.
 */
using System;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using LTLocalCopyDataPersisted = RentaZo.Controls.LanguageTerminal.PersistedData.LTLocalCopyData;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal class LTLocalCopyReadonlyData
    {
        /// <summary>
        /// Array order follows the persisted assignment list. GetData hands the same instance to
        /// every reader, so the array is shared and its elements must not be written.
        /// </summary>
        public readonly AssignmentData[] Assignments;
        public readonly bool DisplayFinances;
        public readonly bool IsTimeLoggingAllowedForUser;
        public readonly DateTime LastSyncTime;
        public readonly LTProjectStates ProjectStatus;

        /// <summary>
        /// Empty snapshot used when no persisted data exists. It has a zero-length assignment
        /// array, both flags false, LastSyncTime at DateTime.MinValue and ProjectStatus at its
        /// enum's zero value.
        /// </summary>
        public LTLocalCopyReadonlyData()
        {
            Assignments = new AssignmentData[0];
        }

        /// <summary>
        /// Stores the array it is given without copying it.
        /// </summary>
        public LTLocalCopyReadonlyData(AssignmentData[] assignments, bool displayFinancesPane, bool isTimeLoggingAllowedForUser, DateTime lastSyncTime, LTProjectStates projectStatus)
        {
            Assignments = assignments;
            DisplayFinances = displayFinancesPane;
            IsTimeLoggingAllowedForUser = isTimeLoggingAllowedForUser;
            LastSyncTime = lastSyncTime;
            ProjectStatus = projectStatus;
        }

        public class AssignmentData
        {
            public readonly LTLocalCopyDataPersisted.Activities Activity;
            public readonly decimal Count;
            public readonly Guid DocumentId;
            /// <summary>
            /// ReportInfo, TotalPrice and UnitPrice are null when the source assignment had none.
            /// </summary>
            public readonly ReportCostCalculationInfo ReportInfo;
            public readonly Price TotalPrice;
            public readonly LTLocalCopyDataPersisted.Units Unit;
            public readonly Price UnitPrice;

            public AssignmentData(Guid documentId, LTLocalCopyDataPersisted.Activities activity, decimal count, LTLocalCopyDataPersisted.Units unit, Price unitPrice, Price totalPrice, ReportCostCalculationInfo reportInfo)
            {
                DocumentId = documentId;
                Activity = activity;
                Count = count;
                Unit = unit;
                UnitPrice = unitPrice;
                TotalPrice = totalPrice;
                ReportInfo = reportInfo;
            }
        }

        public class Price
        {
            public readonly decimal Amount;
            public readonly string Currency;

            public Price(decimal amount, string currency)
            {
                Amount = amount;
                Currency = currency;
            }
        }

        public class ReportCostCalculationInfo
        {
            public readonly Guid Id;
            public readonly bool IsPTA;

            public ReportCostCalculationInfo(Guid id, bool isPTA)
            {
                Id = id;
                IsPTA = isPTA;
            }
        }
    }
}
