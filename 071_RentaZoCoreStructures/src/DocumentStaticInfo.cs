using System;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures;

public class DocumentStaticInfo : ICompactSerializable, IDocInfoSkeletonFlagAccessor {
    #region Immutable properties

    public readonly string TargetLangCode;
    public readonly Guid DocumentGuid;
    public readonly Guid BirthId;
    public readonly string StorageDirectoryName;

    /// <summary>
    /// This GUID identifies a document across all subprojects. They are created along a document import chain as a document is passed in the same project, from one subproject to another,
    /// and are the same for the same "logical document", as added to multiple subprojects, hence the name "langindependentgroupid".
    /// </summary>
    public readonly Guid LangIndependentGroupId;

    /// <summary>
    /// This GUID identifies a document group in one language transition. Each document added to the project builds a new group, and whenever a document is
    /// loaded into the translation memory a new version of the document data is created. This version shares the same group identifier with
    /// the imported document data.
    /// </summary>
    public readonly Guid MultiDocGroupId;

    /// <summary>
    /// This GUID is used to identify  the last passed document in a document-import chain. It is passed to the next subproject which uses it to import
    /// a new document taking the parent document's imported translatable data over. All documents of the project which have the same parent document's birth
    /// identifier share their translatable data, which simulates "virtually copied" tables with shared "physical place".
    /// </summary>
    public readonly Guid ParentDocumentBirthId;
    public readonly string ParentDocumentImportPath;
    public readonly string OriginalFile;
    public readonly string FilterName;
    public readonly string FilterConfigName;
    public readonly byte DocumentType;

    /// <summary>
    /// The key of the document used by an external tool's import.
    /// </summary>
    public readonly string ExternalToolDocumentId;

    public readonly Guid? PackageId;

    #endregion

    public ViewSource ViewInfo { get; private set; }

    public bool IsView {
        get { return (ViewInfo != null); }
    }

    /// <summary>
    /// Return true if documente is import by Adobe Indesign as a document.
    /// </summary>
    public bool IsInDesignDocument {
        get { return OriginalFile != null && OriginalFile.ToLowerInvariant().EndsWith(".indd"); }
    }

    /// <summary>
    /// Return true if document is import by StarTransit as a transit package document.
    /// </summary>
    public bool IsTransitDocument {
        get { return FilterName == "RentaZo.DocConverters.StarTransit.TransitConverter"; }
    }

    /// <summary>
    /// Return true if document is import by XliffConverter as a package document (sdlxliff in zip sdlppx file).
    /// </summary>
    public bool IsSDLPackageDocument {
        // Unlike the InDesign and TIPP checks, OriginalFile is not null-checked here; the filter
        // name comparison runs first.
        get { return FilterName == "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter" && OriginalFile.ToLowerInvariant().Contains(".sdlppx"); }
    }
    public bool IsTIPPPackageDocument {
        get { return OriginalFile != null && OriginalFile.ToLowerInvariant().Contains(".tipp"); }
    }

    /// <summary>
    /// Return true if document is import by XliffConverter as a package document (xlz in zip xlzx file).
    /// </summary>
    public bool IsIdiomWorldserverPackageDocument {
        get { return FilterName == "RentaZo.DocConverters.WorldServer.WorldServerConverter" && Path.GetExtension(OriginalFile).Equals(".XLZ", StringComparison.InvariantCultureIgnoreCase); }
    }

    /// <summary>
    /// Return true if document is import by WorldServerPBConverter as a package document (wsxz in zip wsx file).
    /// </summary>
    public bool IsSdlWorldserverPackageDocument {
        get { return (FilterName == "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter" || FilterName == "RentaZo.DocConverters.WorldServer.WorldServerConverter") && Path.GetExtension(OriginalFile).Equals(".WSXZ", StringComparison.InvariantCultureIgnoreCase); }
    }

    /// <summary>
    /// Each server and desktop document has a timestamp, that is defined when it is imported.
    /// Local documents always have the default (minvalue) value.
    /// </summary>
    public readonly TimeStamp ImportedAt = TimeStamp.MinValue;

    public DocumentStaticInfo(Guid documentGuid, string targetLang,
                              byte documentType, string storageDirName, Guid langIndependentGroupId, Guid birthId, string originalFile, string filterName,
                              bool hasSkeleton, Guid multiDocGroupId, Guid parentDocumentBirthId, string parentDocumentImportPath, string filterConfigName, TimeStamp importedAt, string externalToolDocumentId = null, Guid? packageId = null) {
        if (string.IsNullOrEmpty(targetLang))
            throw new ArgumentNullException("targetLang");
        DocumentTypes.AssertValidValue(documentType);
        // An empty GUID is replaced by a new one, so callers can pass Guid.Empty to request a
        // fresh identity.
        DocumentGuid = documentGuid == Guid.Empty ? Guid.NewGuid() : documentGuid;
        TargetLangCode = targetLang;
        OriginalFile = originalFile;
        FilterName = filterName;
        StorageDirectoryName = storageDirName;
        _skeletonFilesExistAndAreAvailableInProject = hasSkeleton;
        _skeletonFilesExistButShouldBeDownloadedFromServer = false;
        LangIndependentGroupId = langIndependentGroupId;
        MultiDocGroupId = multiDocGroupId;
        DocumentType = documentType;
        BirthId = birthId == Guid.Empty ? Guid.NewGuid() : birthId;
        ParentDocumentBirthId = parentDocumentBirthId;
        ParentDocumentImportPath = parentDocumentImportPath;
        ExternalToolDocumentId = externalToolDocumentId;
        FilterConfigName = filterConfigName;
        ImportedAt = importedAt;
        PackageId = packageId;
    }

    /// <summary>
    /// Creates a view document: local type, no file or filter, a new birth id and multi-doc group,
    /// no parent, and sourceIdentifier used as the language-independent group id.
    /// </summary>
    public DocumentStaticInfo(Guid documentGuid, string targetLang, ViewSource viewSource, Guid sourceIdentifier)
        : this(documentGuid, targetLang, 0, null, sourceIdentifier, Guid.NewGuid(), null, null, false, Guid.NewGuid(), Guid.Empty, null, null, TimeStamp.MinValue) {
        ViewInfo = viewSource;
    }

    public bool Dirty { get; private set; }

    public void ResetDirty() {
        Dirty = false;
    }

    public void SetViewInfo(ViewSource viewSource) {
        ViewInfo = viewSource;
        Dirty = true;
    }

    #region Skeleton flags

    private bool _skeletonFilesExistAndAreAvailableInProject;
    private bool _skeletonFilesExistButShouldBeDownloadedFromServer;

    /// <summary>
    /// Allowed only once and only for server document types; a second call or a local document
    /// throws.
    /// </summary>
    void IDocInfoSkeletonFlagAccessor.SetHasSkeletonFlag() {
        if(!DocumentTypes.IsServer(DocumentType))
            throw new InvalidOperationException();
        if(_skeletonFilesExistAndAreAvailableInProject)
            throw new InvalidOperationException();
        _skeletonFilesExistAndAreAvailableInProject = true;
        Dirty = true;
    }

    /// <summary>
    /// True when skeleton files are either present in the project or still to be fetched from the
    /// server.
    /// </summary>
    public bool HasSkeleton {
        get { return _skeletonFilesExistAndAreAvailableInProject || _skeletonFilesExistButShouldBeDownloadedFromServer; }
    }
    bool IDocInfoSkeletonFlagAccessor.SkeletonFilesExistAndAreAvailableInProject { get { return _skeletonFilesExistAndAreAvailableInProject; } }
    bool IDocInfoSkeletonFlagAccessor.SkeletonFilesExistButShouldBeDownloadedFromServer {
        get { return _skeletonFilesExistButShouldBeDownloadedFromServer; }
        set { _skeletonFilesExistButShouldBeDownloadedFromServer = value; }
    }

    #endregion

    #region Serialization, IDirtyPersistable implementation

    /// <summary>
    /// Layout: flag word, then StorageDirectoryName, LangIndependentGroupId, BirthId, ViewInfo,
    /// OriginalFile, DocumentType, FilterName, MultiDocGroupId, then the skippable region. Flag
    /// numbers are part of the stored format and must not be reused.
    /// </summary>
    public void CompactSave(ByteBuffer buf) {
        CompactSerializationHelper f = new CompactSerializationHelper(buf, true, false);
        if(ViewInfo != null)
            f.SetFlag(1);
        if(_skeletonFilesExistAndAreAvailableInProject)
            f.SetFlag(2);
        // OriginalFile is tested for null only, so an empty string is still written; the other
        // strings are written only when non-empty and load back as null.
        if(OriginalFile != null)
            f.SetFlag(3);
        if(!string.IsNullOrEmpty(StorageDirectoryName))
            f.SetFlag(4);
        if(!string.IsNullOrEmpty(FilterName))
            f.SetFlag(5);
        if(MultiDocGroupId != Guid.Empty)
            f.SetFlag(6);
        if(ParentDocumentBirthId != Guid.Empty)
            f.SetFlag(7);
        if(!string.IsNullOrEmpty(ParentDocumentImportPath))
            f.SetFlag(8);
        if(!string.IsNullOrEmpty(ExternalToolDocumentId))
            f.SetFlag(9);
        if(_skeletonFilesExistButShouldBeDownloadedFromServer)
            f.SetFlag(10);
        if(!string.IsNullOrEmpty(FilterConfigName))
            f.SetFlag(11);
        if(ImportedAt != TimeStamp.MinValue)
            f.SetFlag(12);
        if(PackageId != null)
            f.SetFlag(13);
        f.SaveFlags();

        if(!string.IsNullOrEmpty(StorageDirectoryName))
            buf.WriteString(StorageDirectoryName);
        buf.WriteGUID(LangIndependentGroupId);
        buf.WriteGUID(BirthId);
        if(ViewInfo != null)
            ViewInfo.CompactSave(buf);
        if(OriginalFile != null)
            buf.WriteString(OriginalFile);
        buf.WriteByte(DocumentType);
        if(!string.IsNullOrEmpty(FilterName))
            buf.WriteString(FilterName);
        
        if(MultiDocGroupId != Guid.Empty)
            buf.WriteGUID(MultiDocGroupId);

        // Everything written between Start and EndSkipBytesRegion can be skipped by a reader; new
        // fields must be appended here, before EndSkipBytesRegion, to keep the layout readable.
        f.StartSkipBytesRegion();
        if(ParentDocumentBirthId != Guid.Empty)
            buf.WriteGUID(ParentDocumentBirthId);
        if(!string.IsNullOrEmpty(ParentDocumentImportPath))
            buf.WriteString(ParentDocumentImportPath);
        if(!string.IsNullOrEmpty(ExternalToolDocumentId))
            buf.WriteString(ExternalToolDocumentId);
        if(!string.IsNullOrEmpty(FilterConfigName))
            buf.WriteString(FilterConfigName);
        if(ImportedAt != TimeStamp.MinValue)
            ImportedAt.CompactSave(buf);
        if (PackageId != null)
            buf.WriteGUID(PackageId.Value);
        f.EndSkipBytesRegion();
    }

    /// <summary>
    /// Rebuilds the state written by CompactSave, reading fields in exactly the order they were
    /// written; any change to one side must be mirrored in the other.
    /// </summary>
    public DocumentStaticInfo(Guid documentGuid, string targetLangCode, ByteBuffer buf) {
        this.DocumentGuid = documentGuid;
        this.TargetLangCode = targetLangCode;
        CompactSerializationHelper f = new CompactSerializationHelper(buf);
        _skeletonFilesExistAndAreAvailableInProject = f.IsFlagSet(2);
        _skeletonFilesExistButShouldBeDownloadedFromServer = f.IsFlagSet(10);

        if(f.IsFlagSet(4))
            StorageDirectoryName = buf.ReadString();
        else
            StorageDirectoryName = null;
        LangIndependentGroupId = buf.ReadGUID();
        BirthId = buf.ReadGUID();
        if(f.IsFlagSet(1))
            ViewInfo = new ViewSource(buf);
        if(f.IsFlagSet(3))
            OriginalFile = buf.ReadString();
        DocumentType = buf.ReadByte();
        if(f.IsFlagSet(5))
            FilterName = buf.ReadString();
        else
            FilterName = null;
        // An absent group id is stored as Guid.Empty, so on load a fresh group is created instead
        // of reviving the empty value; the loaded object then differs from the saved one in
        // SerializeEquals.
        if(f.IsFlagSet(6))
            MultiDocGroupId = buf.ReadGUID();
        else
            MultiDocGroupId = Guid.NewGuid();
        // Fields after MultiDocGroupId sit in a length-prefixed region; when the helper reports no
        // such region, they keep their defaults (Guid.Empty, null, TimeStamp.MinValue).
        if(f.GetSkipBytes()) {
            if(f.IsFlagSet(7))
                ParentDocumentBirthId = buf.ReadGUID();
            if(f.IsFlagSet(8))
                ParentDocumentImportPath = buf.ReadString();
            else
                ParentDocumentImportPath = null;
            if (f.IsFlagSet(9))
                ExternalToolDocumentId = buf.ReadString();
            else
                ExternalToolDocumentId = null;
            if (f.IsFlagSet(11))
                FilterConfigName = buf.ReadString();
            if (f.IsFlagSet(12))
                ImportedAt = new TimeStamp(buf);
            if(f.IsFlagSet(13))
                PackageId = buf.ReadGUID();

            // Jumps past any bytes in the region this reader does not understand, so data written
            // with extra trailing fields still loads.
            f.SkipToEndOfSkipRegion();
        }
    }

    /// <summary>
    /// Compares the persisted identity fields; ViewInfo, StorageDirectoryName, FilterName, BirthId
    /// and DocumentType are not part of the comparison.
    /// </summary>
    public bool SerializeEquals(DocumentStaticInfo other) {
        return TargetLangCode == other.TargetLangCode
               && DocumentGuid == other.DocumentGuid
               && LangIndependentGroupId == other.LangIndependentGroupId
               && MultiDocGroupId == other.MultiDocGroupId
               && OriginalFile == other.OriginalFile
               && HasSkeleton == other.HasSkeleton
               && ParentDocumentBirthId == other.ParentDocumentBirthId
               && ParentDocumentImportPath == other.ParentDocumentImportPath
               && ExternalToolDocumentId == other.ExternalToolDocumentId
               && FilterConfigName == other.FilterConfigName
               && ImportedAt == other.ImportedAt
               && PackageId == other.PackageId;
    }
    #endregion
}

/// <summary>
/// Not Domino: these are project document types.
/// </summary>
public static class DocumentTypes {
    /// <summary>
    /// Local document in local project, or imported copy of local document on server
    /// </summary>
    public const byte Local = 0;

    /// <summary>
    /// LiveDocs server document in local project
    /// </summary>
    public const byte OnlineServer = 1;

    /// <summary>
    /// LiveDocs server document imported to server project document
    /// </summary>
    public const byte OnlineDesktop = 2;

    public const byte Handoff = 3;

    /// <summary>
    /// Document imported with its source only; the document storage saves it whole, never by row range.
    /// </summary>
    public const byte SourceOnlyImport = 4;

    /// <summary>
    /// Handoff counts as local, so only OnlineServer and OnlineDesktop pass IsServer.
    /// </summary>
    public static bool IsLocal(byte docType) {
        return docType == Local || docType == Handoff;
    }

    public static bool IsServer(byte docType) {
        return docType == OnlineServer || docType == OnlineDesktop;
    }

    /// <summary>
    /// Accepts only the four defined values 0 to 3; anything else throws.
    /// </summary>
    public static void AssertValidValue(byte docType) {
        if (docType != Local && docType != OnlineServer && docType != OnlineDesktop && docType != Handoff)
            throw new ArgumentException("Invalid translation document type value.");
    }
}
