/*
 * Keeps a list of alert item view models together with running counts of error, warning and info
 * alerts, so that totals are known without scanning the list. The counts change only through this
 * class's Add, its item constructor and its Clear, which all keep them in step with the stored
 * items.
 */
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class AlertItemViewModelCollection : List<AlertsDetailsItemViewModel>, IEnumerable
    {
        #region ctors

        public AlertItemViewModelCollection() { }

        /// <summary>
        /// Each initial item goes through Add, so the counts already cover the starting contents.
        /// </summary>
        public AlertItemViewModelCollection(IEnumerable<AlertsDetailsItemViewModel> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        #endregion

        public int ErrorCount { get; private set; }

        public int WarningCount { get; private set; }

        public int InfoCount { get; private set; }

        /// <summary>
        /// This hides List.Add rather than overriding it, so the counters only change when the call
        /// is made through this class's type.
        /// </summary>
        public void Add(AlertsDetailsItemViewModel item)
        {
            incrementStats(item);
            base.Add(item);
        }

        private void incrementStats(AlertsDetailsItemViewModel item)
        {
            // Severity 2 counts as an error, 1 as a warning and 0 as info; any other value is
            // still stored but counted nowhere, so the three counts can add up to less than Count.
            switch (item.Severity)
            {
                case 2:
                    ErrorCount++;
                    break;
                case 1:
                    WarningCount++;
                    break;
                case 0:
                    InfoCount++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides List.Clear so that emptying the list also sets all three counters back to zero.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            InfoCount = 0;
            WarningCount = 0;
            ErrorCount = 0;
        }
    }
}
