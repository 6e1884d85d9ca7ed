/*
 * Holds the checkout options of an online project template as nineteen bool flags, each exposed by
 * a property over a private field. Clone copies every flag into a new instance, and HasChanges
 * compares every flag against another instance, so an editor can keep a copy and detect edits.
 * Neither method touches the two XmlElement arrays. Older binary data is accepted for the fields
 * marked OptionalField.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateOnlineProjectCheckoutOptions
    {
        /// <summary>
        /// Unlike the field below, this one has no NonSerialized mark, so binary serialization
        /// writes this array.
        /// </summary>
        public XmlElement[] __forwardCompatibleElements;

        #region IForwardCompatible
        /// <summary>
        /// XmlAnyElement makes XmlSerializer gather XML elements that match no member into this
        /// array and write them out again. NonSerialized keeps the array out of binary output.
        /// </summary>
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] forwardCompatibleElements;
        #endregion

        /// <summary>
        /// XmlSerializer writes public read-write members, so XML output carries these properties,
        /// while binary serialization writes the private fields behind them.
        /// </summary>
        public bool CreateOfflineTMTBCopies { get => createOfflineTMTBCopies; set => createOfflineTMTBCopies = value; }
        public bool DisableCheckout { get => disableCheckout; set => disableCheckout = value; }
        public bool IncludeProjectTM { get => includeProjectTM; set => includeProjectTM = value; }
        public bool IncludeProjectTB { get => includeProjectTB; set => includeProjectTB = value; }
        public bool IncludeProjectQTerm { get => includeProjectQTerm; set => includeProjectQTerm = value; }
        public bool IncludeCopyOfTM { get => includeCopyOfTM; set => includeCopyOfTM = value; }
        public bool IncludeCopyOfTB { get => includeCopyOfTB; set => includeCopyOfTB = value; }
        public bool IncludeCopyOfLiveDocs { get => includeCopyOfLiveDocs; set => includeCopyOfLiveDocs = value; }
        public bool IncludeCopyOfQTerm { get => includeCopyOfQTerm; set => includeCopyOfQTerm = value; }
        public bool LinkRemoteTM { get => linkRemoteTM; set => linkRemoteTM = value; }
        public bool LinkRemoteTB { get => linkRemoteTB; set => linkRemoteTB = value; }
        public bool LinkRemoteLiveDocs { get => linkRemoteLiveDocs; set => linkRemoteLiveDocs = value; }
        public bool LinkRemoteQTerm { get => linkRemoteQTerm; set => linkRemoteQTerm = value; }
        public bool CanSplitJoin { get => canSplitJoin; set => canSplitJoin = value; }
        public bool IncludeSkeletonForFinalExport { get => includeSkeletonForFinalExport; set => includeSkeletonForFinalExport = value; }
        public bool IncludePreviewInLocalCopy { get => includePreviewInLocalCopy; set => includePreviewInLocalCopy = value; }
        public bool EnableBilingualExportInLocalCopy { get => enableBilingualExportInLocalCopy; set => enableBilingualExportInLocalCopy = value; }
        public bool AllowSourceEditing { get => allowSourceEditing; set => allowSourceEditing = value; }
        public bool SegmentLockingAllowed { get => segmentLockingAllowed; set => segmentLockingAllowed = value; }

        /// <summary>
        /// A field added to the class must also be added here and in HasChanges; otherwise copies
        /// lose it and edits to it go unnoticed.
        /// </summary>
        public TemplateOnlineProjectCheckoutOptions Clone()
        {
            var result = new TemplateOnlineProjectCheckoutOptions()
            {
                createOfflineTMTBCopies = this.createOfflineTMTBCopies,
                disableCheckout = this.disableCheckout,
                includeProjectTM = this.includeProjectTM,
                includeProjectTB = this.includeProjectTB,
                includeProjectQTerm = this.includeProjectQTerm,
                includeCopyOfTM = this.includeCopyOfTM,
                includeCopyOfTB = this.includeCopyOfTB,
                includeCopyOfLiveDocs = this.includeCopyOfLiveDocs,
                includeCopyOfQTerm = this.includeCopyOfQTerm,
                linkRemoteTM = this.linkRemoteTM,
                linkRemoteTB = this.linkRemoteTB,
                linkRemoteLiveDocs = this.linkRemoteLiveDocs,
                linkRemoteQTerm = this.linkRemoteQTerm,
                canSplitJoin = this.canSplitJoin,
                includeSkeletonForFinalExport = this.includeSkeletonForFinalExport,
                includePreviewInLocalCopy = this.includePreviewInLocalCopy,
                enableBilingualExportInLocalCopy = this.enableBilingualExportInLocalCopy,
                allowSourceEditing = this.allowSourceEditing,
                segmentLockingAllowed = this.segmentLockingAllowed
            };

            return result;
        }

        /// <summary>
        /// originalData must not be null. Any single differing flag returns true, and the
        /// forward-compatible arrays are not compared.
        /// </summary>
        public bool HasChanges(TemplateOnlineProjectCheckoutOptions originalData)
        {
            return createOfflineTMTBCopies != originalData.createOfflineTMTBCopies
                || disableCheckout != originalData.disableCheckout
                || includeProjectTM != originalData.includeProjectTM
                || includeProjectTB != originalData.includeProjectTB
                || includeProjectQTerm != originalData.includeProjectQTerm
                || includeCopyOfTM != originalData.includeCopyOfTM
                || includeCopyOfTB != originalData.includeCopyOfTB
                || includeCopyOfLiveDocs != originalData.includeCopyOfLiveDocs
                || includeCopyOfQTerm != originalData.includeCopyOfQTerm
                || linkRemoteTM != originalData.linkRemoteTM
                || linkRemoteTB != originalData.linkRemoteTB
                || linkRemoteLiveDocs != originalData.LinkRemoteLiveDocs
                || linkRemoteQTerm != originalData.linkRemoteQTerm
                || canSplitJoin != originalData.canSplitJoin
                || includeSkeletonForFinalExport != originalData.includeSkeletonForFinalExport
                || includePreviewInLocalCopy != originalData.includePreviewInLocalCopy
                || enableBilingualExportInLocalCopy != originalData.enableBilingualExportInLocalCopy
                || allowSourceEditing != originalData.allowSourceEditing
                || segmentLockingAllowed != originalData.segmentLockingAllowed;
        }

        /// <summary>
        /// These initializers set the defaults of a newly constructed instance. Binary
        /// deserialization runs no initializers and fills the fields from the stream instead.
        /// </summary>
        private bool createOfflineTMTBCopies = false;
        /// <summary>
        /// OptionalField lets binary deserialization accept older data that lacks this field, which
        /// is then left false.
        /// </summary>
        [OptionalField]
        private bool disableCheckout = false;
        private bool includeProjectTM = true;
        private bool includeProjectTB = true;
        [OptionalField]
        private bool includeProjectQTerm = false;
        private bool includeCopyOfTM = false;
        private bool includeCopyOfTB = false;
        private bool includeCopyOfLiveDocs = true;
        [OptionalField]
        private bool includeCopyOfQTerm = false;
        private bool linkRemoteTM = false;
        private bool linkRemoteTB = false;
        private bool linkRemoteLiveDocs = false;
        /// <summary>
        /// When older data lacks this field, it stays false after deserialization rather than
        /// taking the true set here, because initializers do not run then.
        /// </summary>
        [OptionalField]
        private bool linkRemoteQTerm = true;
        private bool canSplitJoin = true;
        private bool includeSkeletonForFinalExport = true;
        private bool includePreviewInLocalCopy = true;
        /// <summary>
        /// As with linkRemoteQTerm, missing data leaves this field false despite its true default;
        /// the same holds for allowSourceEditing below.
        /// </summary>
        [OptionalField]
        private bool enableBilingualExportInLocalCopy = true;
        [OptionalField]
        private bool allowSourceEditing = true;
        [OptionalField]
        private bool segmentLockingAllowed = false;

    }
}
