/*
 * Wraps one or more server translation document records as a row model for a deleted-documents
 * grid, and describes that grid's columns by reflection. The constructors keep the records and
 * pass their DocumentInfo objects to the base Initialize. The overriding properties return the
 * base values, and WorkflowStatus maps the first record's workflow state to an icon.
 * GetColumnInfos and GetColumnValues both scan this type's properties for
 * TranslationDocDataGridViewColumnAttribute and keep those whose flags match the language mode, so
 * the n-th value lines up with the n-th column. GetDefaultColumnSettings then gives each column a
 * position and width, and getLocalizedTexts gives its header and menu texts.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using ImageProvider = RentaZo.Controls.ImageProviderProxy;

namespace RentaZo.Project
{
    /// <summary>
    /// The base Initialize receives every DocumentInfo, while DataBoundItem and WorkflowStatus read
    /// only the first record, so a row built from several records shows the first one's workflow
    /// state.
    /// </summary>
    public class DeletedServerTranslationDocDisplayedRecord : TranslationDocDisplayedRecordBase
    {
        /// <summary>
        /// Holds the records in constructor order; index 0 is what DataBoundItem returns, so the
        /// array must not be empty when that property or WorkflowStatus is read.
        /// </summary>
        protected ServerProjectTranslationDocInfo[] dataBoundItems;

        public DeletedServerTranslationDocDisplayedRecord(ServerProjectTranslationDocInfo sptdi)
        {
            // A one-element array puts the single-record case on the same path as the list
            // constructor, so DataBoundItems is never null after construction.
            this.dataBoundItems = new ServerProjectTranslationDocInfo[] { sptdi };
            this.Initialize(new DocumentInfo[] { sptdi.DocumentInfo }, null);
        }

        public DeletedServerTranslationDocDisplayedRecord(List<ServerProjectTranslationDocInfo> sptdis)
        {
            // ToArray copies the list, so later changes to the caller's list do not alter this
            // record; a null list throws here, and an empty one gives a record whose DataBoundItem
            // access throws IndexOutOfRangeException.
            this.dataBoundItems = sptdis.ToArray();
            List<DocumentInfo> docInfos = new List<DocumentInfo>();
            // DocumentInfo objects are gathered in the same order as dataBoundItems, so position i
            // in both refers to the same record.
            foreach (ServerProjectTranslationDocInfo sptdi in sptdis)
            {
                docInfos.Add(sptdi.DocumentInfo);
            }
            this.Initialize( docInfos.ToArray(), null );
        }

        #region TranslationDocDisplayedRecordBase abstracts implementation

        /// <summary>
        /// Overrides that only return the base value exist to carry the column attribute on this
        /// type. The attribute's flags decide which language modes list a property as a column, and
        /// the switches in GetDefaultColumnSettings and getLocalizedTexts must name every property
        /// listed for a mode, or those methods throw ApplicationException.
        /// </summary>
        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.Image, false, true, false, true)]
        public override Image Status => base.Status;

        /// <summary>
        /// Reads the first record's WorkflowInfo.WorkflowStatus, not any other record's.
        /// </summary>
        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.Image, false, true, false, true)]
        public Image WorkflowStatus
        {
            // Each of the eight listed states has its own icon, and Unknown gets the overdue icon
            // rather than an error, so only values outside the list reach the throw; adding a
            // workflow state requires a new branch here.
            get
            {
                // The older workflow states, in the order of this grid's tooltips (its formatter), are 071's stage codes.
                if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.Unknown)
                    return ImageProvider.GetImage(ImageName.DocSrcOverduePlain20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrNotStarted)
                    return ImageProvider.GetImage(ImageName.DocSrcTranslate20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrInProgress)
                    return ImageProvider.GetImage(ImageName.DocSrcTranslating20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1NotStarted)
                    return ImageProvider.GetImage(ImageName.DocSrcReview20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1InProgress)
                    return ImageProvider.GetImage(ImageName.DocSrcReviewing20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2NotStarted)
                    return ImageProvider.GetImage(ImageName.DocSrcReviewed20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2InProgress)
                    return ImageProvider.GetImage(ImageName.DocSrcReviewRejected20x20);
                else if (this.DataBoundItem.WorkflowInfo.WorkflowStatus == WorkflowStatuses.Completed)
                    return ImageProvider.GetImage(ImageName.DocSrcReviewComplete20x20);
                else
                    throw new System.InvalidOperationException("Forgotten workflow status: " + this.DataBoundItem.WorkflowInfo.WorkflowStatus.ToString());
            }
        }

        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
        public override string Name => base.Name;

        /// <summary>
        /// Version, like Status and WorkflowStatus, appears only in the selected-language branches
        /// of GetDefaultColumnSettings and getLocalizedTexts.
        /// </summary>
        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, false, true, false, true)]
        public override string Version => base.Version;

        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
        public override int SegmentNumber => base.SegmentNumber;

        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
        public override string StatusPercent => base.StatusPercent;

        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, true, true, true, true)]
        public override string ImportPath => base.ImportPath;

        /// <summary>
        /// Its attribute differs from Name's only in the second boolean, and only the all-languages
        /// branches of GetDefaultColumnSettings and getLocalizedTexts handle TargetLanguages.
        /// </summary>
        [TranslationDocDataGridViewColumn(TranslationDocDataGridViewColumnType.TextBox, true, false, true, true)]
        public override string TargetLanguages => base.TargetLanguages;

        /// <summary>
        /// ConfirmedPercent and ProofreadPercent carry no column attribute, so the column scans
        /// skip them; the comparer uses them to order the StatusPercent column.
        /// </summary>
        public override double ConfirmedPercent => base.ConfirmedPercent;

        public override double ProofreadPercent => base.ProofreadPercent;
        #endregion

        /// <summary>
        /// Returns the first record only; it throws IndexOutOfRangeException when the record was
        /// built from an empty list.
        /// </summary>
        public ServerProjectTranslationDocInfo DataBoundItem => this.dataBoundItems[0];

        /// <summary>
        /// Returns the internal array itself, so writes into it change what DataBoundItem and
        /// WorkflowStatus see.
        /// </summary>
        public ServerProjectTranslationDocInfo[] DataBoundItems => this.dataBoundItems;

        /// <summary>
        /// Collects, for this row, the value of each attributed property visible in the given mode,
        /// in the same scan order as GetColumnInfos so that values and column infos match by index.
        /// Image columns yield Image objects and text columns their raw value, for example an int
        /// for SegmentNumber.
        /// </summary>
        public List<object> GetColumnValues(LanguageMode languageMode)
        {
            List<object> columnValues = new List<object>();

            // Uses the fixed type rather than GetType(), so a subclass's extra properties never
            // become columns here.
            foreach (var p in typeof(DeletedServerTranslationDocDisplayedRecord).GetProperties())
            {
                // Only the first attribute found is read, and a property without one is skipped.
                object[] aa = p.GetCustomAttributes(typeof(TranslationDocDataGridViewColumnAttribute), true);
                if (aa.Length == 0)
                    continue;

                // The as-cast cannot give null, because the lookup was filtered by that attribute
                // type.
                TranslationDocDataGridViewColumnAttribute wea = aa[0] as TranslationDocDataGridViewColumnAttribute;

                // A property is included when the flag for the current mode is set; any other
                // LanguageMode value matches neither test and gives an empty list.
                if ((languageMode == LanguageMode.AllLangs && wea.VisibleInAllLangMode) ||
                    (languageMode == LanguageMode.SelectedLang && wea.VisibleInSelectedLangMode))
                {
                    // Invokes each getter on this instance; an exception from a getter, such as
                    // WorkflowStatus on an unmapped state, propagates to the caller.
                    columnValues.Add(p.GetValue(this, null));
                }
            }
            return columnValues;
        }

        /// <summary>
        /// Builds one column description per attributed property visible in languageMode, taking
        /// the column type and the resizable, read-only and sortable flags from the attribute and
        /// the texts from getLocalizedTexts. It is static and reads only the type, so it needs no
        /// row instance.
        /// </summary>
        public static List<TranslationDocDataGridViewColumnInfo> GetColumnInfos(LanguageMode languageMode)
        {
            List<TranslationDocDataGridViewColumnInfo> columnInfos = new List<TranslationDocDataGridViewColumnInfo>();

            foreach (var p in typeof(DeletedServerTranslationDocDisplayedRecord).GetProperties())
            {
                object[] aa = p.GetCustomAttributes(typeof(TranslationDocDataGridViewColumnAttribute), true);
                if (aa.Length == 0)
                    continue;
                TranslationDocDataGridViewColumnAttribute wea = aa[0] as TranslationDocDataGridViewColumnAttribute;

                if ((languageMode == LanguageMode.AllLangs && wea.VisibleInAllLangMode) ||
                    (languageMode == LanguageMode.SelectedLang && wea.VisibleInSelectedLangMode))
                {
                    string header, contextMenuItemName;
                    // Throws ApplicationException for a visible property that getLocalizedTexts
                    // does not handle in this mode.
                    getLocalizedTexts(languageMode, p.Name, out header, out contextMenuItemName);
                    columnInfos.Add(new TranslationDocDataGridViewColumnInfo(p.Name,
                        wea.ColumnType, wea.ResizableColumn, wea.ReadonlyColumn, wea.SortableColumn,
                        header, contextMenuItemName));
                }
            }

            return columnInfos;
        }

        /// <summary>
        /// Sets DisplayIndex, Visible and Width on the given column info in place and returns the
        /// same object. Name gets a fifth of the grid but at least 180 pixels, the fixed columns
        /// keep constant widths, and the path columns take the rest.
        /// </summary>
        public static TranslationDocDataGridViewColumnInfo GetDefaultColumnSettings(
            TranslationDocDataGridViewColumnInfo columnInfo, int gridWidth, LanguageMode languageMode)
        {
            // Integer division: a 1001-pixel grid gives 200, and any grid under 900 pixels falls
            // back to 180.
            int nameWidth = gridWidth / 5;
            if (nameWidth < 180)
                nameWidth = 180;
            int statusWidth = 25;
            int segmentNumberWidth = 40;
            int statusPercentWidth = 60;
            int versionWidth = 30;

            if (languageMode == LanguageMode.SelectedLang)
            {
                // The import path takes whatever is left: for a 1000-pixel grid, 1000 - 50 - 200 -
                // 40 - 30 - 60 = 620.
                int importPathWidth = gridWidth - 2 * statusWidth - nameWidth - segmentNumberWidth - versionWidth - statusPercentWidth;
                // totalWidth adds back the same terms, so it always equals gridWidth and the test
                // below always passes; Name therefore ends 6 pixels narrower, 194 for a 1000-pixel
                // grid, while the import path keeps its 620.
                int totalWidth = importPathWidth + 2 * statusWidth + nameWidth + segmentNumberWidth + versionWidth + statusPercentWidth;
                if (totalWidth > gridWidth - 6)     //  if the width of all column is greater then the grid widht.
                    nameWidth = nameWidth - (totalWidth - gridWidth + 6);
                // The selected-language order is Status, WorkflowStatus, Name, Version,
                // SegmentNumber, StatusPercent, ImportPath; both status icons get 25 pixels, and
                // TargetLanguages has no case and throws.
                switch (columnInfo.PropertyName)
                {
                    case "Status":
                        columnInfo.DisplayIndex = 0;
                        columnInfo.Visible = true;
                        columnInfo.Width = statusWidth;
                        break;
                    case "WorkflowStatus":
                        columnInfo.DisplayIndex = 1;
                        columnInfo.Visible = true;
                        columnInfo.Width = statusWidth;
                        break;
                    case "Name":
                        columnInfo.DisplayIndex = 2;
                        columnInfo.Visible = true;
                        columnInfo.Width = nameWidth;
                        break;
                    case "Version":
                        columnInfo.DisplayIndex = 3;
                        columnInfo.Visible = true;
                        columnInfo.Width = versionWidth;
                        break;
                    case "SegmentNumber":
                        columnInfo.DisplayIndex = 4;
                        columnInfo.Visible = true;
                        columnInfo.Width = segmentNumberWidth;
                        break;
                    case "StatusPercent":
                        columnInfo.DisplayIndex = 5;
                        columnInfo.Visible = true;
                        columnInfo.Width = statusPercentWidth;
                        break;
                    case "ImportPath":
                        columnInfo.DisplayIndex = 6;
                        columnInfo.Visible = true;
                        columnInfo.Width = importPathWidth;
                        break;
                    default:
                        throw new System.ApplicationException("Unexpected property name");
                }
            }
            else
            {
                // ImportPath and TargetLanguages split the remainder equally with integer
                // division: a 1001-pixel grid gives (1001 - 60 - 200 - 40) / 2 = 350, dropping one
                // pixel.
                int pathWidthLang = (gridWidth - statusPercentWidth - nameWidth - segmentNumberWidth) / 2;
                // For that grid totalWidth is 1000, which exceeds 995, so Name becomes 200 - (1000
                // - 1001 + 6) = 195; when the remainder is even, Name again loses exactly 6.
                int totalWidth = 2 * pathWidthLang + statusPercentWidth + nameWidth + segmentNumberWidth;
                if (totalWidth > gridWidth - 6)     //  if the width of all column is greater then the grid widht.
                    nameWidth = nameWidth - (totalWidth - gridWidth + 6);
                // The all-languages order is Name, SegmentNumber, StatusPercent, ImportPath,
                // TargetLanguages; Version and the two status icons have no case and throw.
                switch (columnInfo.PropertyName)
                {
                    case "Name":
                        columnInfo.DisplayIndex = 0;
                        columnInfo.Visible = true;
                        columnInfo.Width = nameWidth;
                        break;
                    case "SegmentNumber":
                        columnInfo.DisplayIndex = 1;
                        columnInfo.Visible = true;
                        columnInfo.Width = segmentNumberWidth;
                        break;
                    case "StatusPercent":
                        columnInfo.DisplayIndex = 2;
                        columnInfo.Visible = true;
                        columnInfo.Width = statusPercentWidth;
                        break;
                    case "ImportPath":
                        columnInfo.DisplayIndex = 3;
                        columnInfo.Visible = true;
                        columnInfo.Width = pathWidthLang;
                        break;
                    case "TargetLanguages":
                        columnInfo.DisplayIndex = 4;
                        columnInfo.Visible = true;
                        columnInfo.Width = pathWidthLang;
                        break;
                    default:
                        throw new System.ApplicationException("Unexpected property name");
                }
            }

            return columnInfo;
        }

        /// <summary>
        /// Supplies the header text and the show/hide context-menu label for a property in the
        /// given mode from RentaZoResourceManager keys. Every path assigns both out parameters or
        /// throws ApplicationException for a name the mode does not expect.
        /// </summary>
        private static void getLocalizedTexts(LanguageMode languageMode, string dataPropertyName,
            out string header, out string contextMenuItemName)
        {
            if (languageMode == LanguageMode.SelectedLang)
            {
                switch (dataPropertyName)
                {
                    case "Status":
                        // Icon columns get an empty header, and their context-menu entry carries
                        // the name instead.
                        header = string.Empty;
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.Status");
                        break;
                    case "WorkflowStatus":
                        header = string.Empty;
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.WorkflowStatus");
                        break;
                    // Name has a header but a null menu label, unlike every other column in either
                    // mode.
                    case "Name":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.Name");
                        contextMenuItemName = null;     //  default.
                        break;
                    case "Version":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.Version");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.Version");
                        break;
                    case "SegmentNumber":
                        // SegmentNumber uses a literal "#" header in both modes, not a resource
                        // string.
                        header = "#";
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber");
                        break;
                    case "StatusPercent":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.StatusPercent");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent");
                        break;
                    case "ImportPath":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.ImportPath");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.ImportPath");
                        break;
                    default:
                        throw new System.ApplicationException("Unexpected property name");
                }
            }
            else
            {
                // This set matches the all-languages branch of GetDefaultColumnSettings;
                // TargetLanguages reads the TargetLangs resource keys.
                switch (dataPropertyName)
                {
                    case "Name":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.Name");
                        contextMenuItemName = null;     //  default.
                        break;
                    case "SegmentNumber":
                        header = "#";
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.SegmentNumber");
                        break;
                    case "StatusPercent":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.StatusPercent");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.StatusPercent");
                        break;
                    case "ImportPath":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.ImportPath");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.ImportPath");
                        break;
                    case "TargetLanguages":
                        header = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.Headers.TargetLangs");
                        contextMenuItemName = RentaZoResourceManager.Instance.GetString(
                            "ProjectSourceFilesControl.ShowHideHeaderMenu.TargetLangs");
                        break;
                    default:
                        throw new System.ApplicationException("Unexpected property name");
                }
            }
        }
    }
}
