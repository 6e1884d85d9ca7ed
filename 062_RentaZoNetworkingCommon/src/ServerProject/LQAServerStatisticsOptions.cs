using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// It is very similiar to StatisticsOptions.
    /// But it only serializes the properties which are necessary to.
    /// </summary>
    [Serializable()]
    public class LQAServerStatisticsOptions
    {
        /// <summary>
        /// Defines the format of the exported statistics.
        /// </summary>
        public enum SaveFormat
        {
            /// <summary>
            /// Save it as HTML document
            /// </summary>
            HTML,
            /// <summary>
            /// Save it as csv document with a table within
            /// </summary>
            CSVWithTable,
            /// <summary>
            /// Save it as csv document export by Trados
            /// </summary>
            CSV_TRADOS,
            /// <summary>
            /// Save it as csv document export by RentaZo
            /// </summary>
            CSV_RentaZo
        };

        /// <summary>
        /// True means comma as the decimal separator, false means dot; the default is comma.
        /// </summary>
        public bool Comma
        {
            get
            {
                return comma;
            }
            set
            {
                comma = value;
            }
        }

        /// <summary>
        /// Defaults to HTML.
        /// </summary>
        public SaveFormat Format
        {
            get
            {
                return format;
            }

            set
            {
                format = value;
            }
        }

        /// <summary>
        /// False gives results per project, true gives results per document.
        /// </summary>
        public bool ResultsPerDocument
        {
            get
            {
                return resultsPerDocument;
            }

            set
            {
                resultsPerDocument = value;
            }
        }

        /// <summary>
        /// False works on the actual results, true works on a view.
        /// </summary>
        public bool WorkOnView
        {
            get
            {
                return workOnView;
            }

            set
            {
                workOnView = value;
            }
        }

        #region GroupingSelection
        /// <summary>
        /// Chooses how the exported QA statistics are grouped.
        /// </summary>
        public enum GroupingSelection
        {
            /// <summary>
            /// Export statistics by grouping it by quality issues.
            /// </summary>
            CategoriesOnly,
            /// <summary>
            /// Export statistics by grouping it by severity.
            /// </summary>
            SeveritiesOnly,
            /// <summary>
            /// Export statistics by grouping it by quality issues and severity each.
            /// </summary>
            CategoriesAndSeverities
        }

        /// <summary>
        /// Without an explicit value this is CategoriesOnly, the first enum member, because the
        /// backing field has no initializer.
        /// </summary>
        public GroupingSelection ActualGroupingSelection
        {
            get
            {
                return actualGroupingSelection;
            }
            set
            {
                actualGroupingSelection = value;
            }
        }
        #endregion

        #region Private Fields
        private bool comma = true; //Use comma or dot as decimal point. Default: comma.
        private SaveFormat format = SaveFormat.HTML; //Format of output. Default: RentaZo HTML
        private bool resultsPerDocument = false; //Make results per document or per project.
        private bool workOnView = false; //Work on view or actual results.
        /// <summary>
        /// Left at the enum default, which is CategoriesOnly.
        /// </summary>
        private GroupingSelection actualGroupingSelection;
        #endregion
    }
}
