using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.Versioning
{
    #region Get Document Version Request -> result

    /// <summary>
    /// Request parameter for GetDocumentVersion function
    /// </summary>
    [Serializable()]
    public class GetDocumentVersionRequest
    {
        /// <summary>
        /// Specify this MinorVersion id to pull the current/latest revision of the document.
        /// (Only usefull with GetDocumentVersion and GetSegmentContent functions. 
        /// other versioning functions ignore this value and work with the latest revision.)
        /// </summary>
        public const int LiveRevision = -1;

        /// <summary>
        /// Server project guid.
        /// </summary>
        public Guid ServerProjectGuid;
        /// <summary>
        /// Document guid.
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// Major version id. -1 is latest.
        /// </summary>
        public int MajorVersion;
        /// <summary>
        /// Minor version id. -1 is same as LiveRevision.
        /// </summary>
        public int MinorVersion;

        /// <summary>
        /// Retrieves whether this request specifies the live revision.
        /// </summary>
        public bool IsLiveRevisionInsideMajor
        {
            // Only the minor version is compared; the major version can still be -1 for latest
            // independently.
            get { return this.MinorVersion == GetDocumentVersionRequest.LiveRevision; }
        }
    }

    #endregion

    #region Get Segment Version History request -> result

    /// <summary>
    /// Request parameter for GetSegmentVersionHistory function
    /// </summary>
    [Serializable()]
    public class GetSegmentVersionHistoryRequest
    {
        /// <summary>
        /// Server project guid.
        /// </summary>
        public Guid ServerProjectGuid;
        /// <summary>
        /// Document guid.
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// Segment row guid.
        /// </summary>
        public Guid RowGuid;
    }

    #endregion

    #region Get Segment History request -> result

    /// <summary>
    /// Request parameter for GetSegmentHistories function
    /// </summary>
    [Serializable()]
    public class GetSegmentHistoriesRequest
    {
        /// <summary>
        /// Server project guid.
        /// </summary>
        Guid serverProjectGuid;
        /// <summary>
        /// Document guid.
        /// </summary>
        Guid documentGuid;
        /// <summary>
        /// Row guids.
        /// </summary>
        List<Guid> rowGuids;

        /// <summary>
        /// Server project guid.
        /// </summary>
        public Guid ServerProjectGuid
        {
          // Plain wrapper properties over private fields; rowGuids starts null, so callers must
          // set it before use.
          get { return serverProjectGuid; }
          set { serverProjectGuid = value; }
        }
        
        /// <summary>
        /// Document guid.
        /// </summary>
        public Guid DocumentGuid
        {
          get { return documentGuid; }
          set { documentGuid = value; }
        }
        
        /// <summary>
        /// Row guids.
        /// </summary>
        public List<Guid> RowGuids
        {
          get { return rowGuids; }
          set { rowGuids = value; }
        }
    }
    /// <summary>
    /// List of a segment's histories in items.
    /// </summary>
    [Serializable()]
    public class SegmentHistory
    {
        /// <summary>
        /// Items starts as an empty list, so a new history can be appended to without a null check,
        /// unless a caller sets it to null.
        /// </summary>
        Guid rowGuid;
        List<SegmentVersion> items = new List<SegmentVersion>();
        /// <summary>
        /// The row.
        /// </summary>
        public Guid RowGuid
        {
          get { return rowGuid; }
          set { rowGuid = value; }
        }
        
        /// <summary>
        /// Multiple versions.
        /// </summary>
        public List<SegmentVersion> Items
        {
            get { return items; }
            set { items = value; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rowGuid">The row.</param>
        public SegmentHistory(Guid rowGuid)
        {
          // Only the row is set; versions are added through Items afterwards.
          this.rowGuid = rowGuid;
        }
    }
    #endregion

    #region Create Minor Version Request -> result

    /// <summary>
    /// Request parameter for CreateMinorVersion function
    /// </summary>
    [Serializable()]
    public class CreateMinorVersionRequest
    {
        /// <summary>
        /// Project guid this this document is in
        /// </summary>
        public Guid ServerProjectGuid;
        /// <summary>
        /// Document
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// User comment
        /// </summary>
        public string Comment;
        /// <summary>
        /// Document assignment. May be null.
        /// </summary>
        public RentaZo.CoreStructures.Versioning.MinorVersionDetailsBase Details;
        /// <summary>
        /// User tag.
        /// </summary>
        public string Tag;
        /// <summary>
        /// Reason for creation.
        /// </summary>
        public RentaZo.CoreStructures.Versioning.MinorCreationReason CreateReason;
    }

    #endregion

    #region Revert Version Request -> result

    /// <summary>
    /// Request parameter for RevertToMinorVersion function
    /// </summary>
    [Serializable()]
    public class RevertToMinorVersionRequest
    {
        /// <summary>
        /// Project guid this this document is in
        /// </summary>
        public Guid ServerProjectGuid;
        /// <summary>
        /// Document
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// Minor version to revert to
        /// </summary>
        public int MinorVersion;
    }

    #endregion

    #region Export docx diffs

    /// <summary>
    /// Request parameter for export docx diffs.
    /// </summary>
    [Serializable()]
    public class DocxDiffExportRequest
    {
        /// <summary>
        /// Project guid this this document is in
        /// </summary>
        public Guid ProjectGuid;
        /// <summary>
        /// Document
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// MajorVersion
        /// </summary>
        public int MajorVersion;
        /// <summary>
        /// Reverted minor version.
        /// </summary>
        public int MinorBegin;
        /// <summary>
        /// Latest minor version.
        /// </summary>
        public int MinorEnd;
    }

    #endregion
}
