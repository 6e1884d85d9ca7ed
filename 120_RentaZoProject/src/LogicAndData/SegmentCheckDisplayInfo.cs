/*
 * Holds one row of a segment check result list: the check itself, the document and row it refers
 * to, and display helpers. Identity data is fixed by the constructor, while Ignore, Index,
 * FoundIn, SegmentText and DocLangCode stay writable. Computed properties turn the stored data
 * into display text, such as a one-based row number, a localized description, the origin of a hit
 * and a document name shortened to a pixel width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.QA;
using PathTrimming = RentaZo.Controls.PathTrimming;
using ProjectDocument = RentaZo.Project.ProjectDocument;

namespace RentaZo.Project.LogicAndData
{
    public class SegmentCheckDisplayInfo
    {
        public readonly SegmentCheckInfo SegmentCheckInfo;
        /// <summary>
        /// Zero-based row index as given to the constructor; DiplayedRowNumber turns it into the
        /// number shown to the user.
        /// </summary>
        private readonly int rowNumber;
        public readonly SegmentCheckType InfoType;
        public readonly Guid DocumentId;
        public readonly Guid RowId;
        private bool ignore;
        public int Index { get; set; }

        /// <summary>
        /// IntRange.Invalid when the shorter constructor is used.
        /// </summary>
        public readonly IntRange ExpandedRange;

        /// <summary>
        /// recognized doc lang code
        /// </summary>
        public string DocLangCode;

        public FindWhereScope FoundIn;

        public string SegmentText;

        /// <summary>
        /// For callers without an expanded range; it passes IntRange.Invalid to the full
        /// constructor.
        /// </summary>
        public SegmentCheckDisplayInfo(SegmentCheckInfo checkInfo,
                                       Guid rowID,
                                       string qualifiedDocName,
                                       string fullPath, 
                                       Guid documentGuid,
                                       int rowIndex,
                                       SegmentCheckType type,
                                       bool ignored)
            : this(checkInfo, rowID, qualifiedDocName, fullPath, documentGuid, rowIndex, type, ignored, IntRange.Invalid)
        {
        }

        public SegmentCheckDisplayInfo(SegmentCheckInfo checkInfo,
                                       Guid rowID,
                                       string qualifiedDocName,
                                       string fullPath,
                                       Guid documentGuid,
                                       int rowIndex,
                                       SegmentCheckType type,
                                       bool ignored,
                                       IntRange expandedRange)
        {
            this.rowNumber = rowIndex;
            this.InfoType = type;
            DocumentName = qualifiedDocName;
            FullPath = fullPath;
            DocumentId = documentGuid;
            RowId = rowID;
            this.SegmentCheckInfo = checkInfo;
            this.ignore = ignored;
            ExpandedRange = expandedRange;
        }

        /// <summary>
        /// This name can be longer than what the segment check display control needs. 
        /// Call SetTrimmedName to shorten this.
        /// </summary>
        public string DocumentName { get; private set; }
        /// <summary>
        /// This name can be longer than what the segment check display control needs. 
        /// </summary>
        public string FullPath { get; private set; }
        /// <summary>
        /// For display
        /// </summary>
        public string TrimmedName { get; private set; }
        /// <summary>
        /// Set the short version of DocumentName
        /// </summary>
        /// <param name="availableWidth">in pixel</param>
        public void SetTrimmedName(double availableWidth, Font font)
        {
            // A null DocumentName gives an empty string. Otherwise PathTrimming gets a measuring
            // callback that uses TextRenderer with the given font, so the result fits the
            // available width in pixels.
            this.TrimmedName = this.DocumentName == null ? "" :
                PathTrimming.GetTrimmedPath(this.DocumentName, availableWidth, t => TextRenderer.MeasureText(t, font).Width);
        }

        /// <summary>
        /// Converts the zero-based index to one-based; row index 0 is shown as 1.
        /// </summary>
        public int DiplayedRowNumber
        {
            get
            {
                return rowNumber + 1;
            }
        }

        /// <summary>
        /// return short gen code combination
        /// </summary>
        public string Code
        {
            get
            {
                return SegmentCheckInfo.GeneratorAndCode;
            }
        }

        /// <summary>
        /// return description
        /// </summary>
        public string Description
        {
            get
            {
                // The text is looked up from the check info on each read and is not cached.
                return LocalizationHelper.GetLocalizedShortText(SegmentCheckInfo);
            }
        }

        /// <summary>
        /// return source or target
        /// </summary>
        public string SourceOrTarget {
            get {
                // Only the Source, Target, Comment and ContextId scopes have a label; any other
                // FoundIn value throws ArgumentOutOfRangeException, so FoundIn must be set before
                // this property is read.
                switch (FoundIn)
                {
                    case FindWhereScope.Source:
                        return RentaZoResourceManager.Instance.GetString("SegmentCheckDisplayInfo.Origin.Source");
                    case FindWhereScope.Target:
                        return RentaZoResourceManager.Instance.GetString("SegmentCheckDisplayInfo.Origin.Target");
                    case FindWhereScope.Comment:
                        return RentaZoResourceManager.Instance.GetString("SegmentCheckDisplayInfo.Origin.Comment");
                    case FindWhereScope.ContextId:
                        return RentaZoResourceManager.Instance.GetString("SegmentCheckDisplayInfo.Origin.ContextId");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// return the text of the segment
        /// </summary>
        public string TextOfSegmentWithTags
        {
            get
            {
                // Returns the public SegmentText field as it stands, null when it was never set.
                return SegmentText;
            }
        }        

        /// <summary>
        /// Ignore is the only state set by the constructor that can change later.
        /// </summary>
        public bool Ignore {
            get {
                return ignore;
            }
            set {
                ignore = value;
            }
        }

        /// <summary>
        /// DocSyncMark is the type used for rows from the document-sync review; Error, Warning and
        /// FindReplace name the other kinds of rows.
        /// </summary>
        public enum SegmentCheckType
        {
            Error,
            Warning,
            FindReplace,
            DocSyncMark
        }
    }
}
