using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.FontSubstitution;
using RentaZo.DocConverterFramework.XmlUtils;


namespace RentaZo.DocConverterFramework {

  /// <summary>
  /// Simple, immutable info class about the configuration that may influence export.
  /// This is for providing information about the following things:
  /// * what is the name (non-qualified, just filename.file_extension of the
  ///   exported document?
  /// * what is the guid of the doc
  /// * what is the langpair?
  /// </summary>
  public class DocumentExportInfo {
    /// <summary>
    /// Readonly and set only by the constructor; the settable properties below can still change
    /// after construction.
    /// </summary>
    public readonly LanguagePair LanguagePair;

    private string sourceFilePath;
    private bool simpleFormattingForBilingualRTF;

    public string DocumentName { get; private set; }
    /// <summary>
    /// the guid of the document, that's stored in the .mqxlz
    /// </summary>
    public Guid DocumentGuid { get; private set; }

    public Guid DocumentBirthId { get; private set; }
    public ExportAdditionalInfo ExportExtraInfo { get; private set; }
    public bool IsSelectionExport { get; private set; }



    public string SourceFilePath {
      get { return sourceFilePath; }
      set { sourceFilePath = value; }
    }
    public bool SimpleFormattingForBilingualRTF {
      get { return simpleFormattingForBilingualRTF; }
      set { simpleFormattingForBilingualRTF = value; }
    }

    public string UserNameInProject { get; set; }

    public string TranslatedImageFileName { get; set; }

    public LeverageExportOptions XMLLeverageExportOptions { get; set; }

    /// <summary>
    /// A public mutable list that is never replaced. Subclasses should copy it through
    /// cloneEmbededDocuments rather than share the same list.
    /// </summary>
    public List<EmbeddedDocument> EmbeddedDocuments = new List<EmbeddedDocument>();

    /// <summary>
    /// Constructs a DocumentExportInfo object.
    /// </summary>
    /// <param name="docName">the name of the document</param>
    /// <param name="docGuid">the guid of the document</param>
    /// <param name="langPair">the language pair we're export for</param>
    /// <param name="extraInfo">The extra info carrying container</param>
    /// <param name="isSelectionExport">indicates whether this export was a selection export or not</param>
    public DocumentExportInfo(string docName, Guid docGuid, Guid docBirthId, LanguagePair langPair, ExportAdditionalInfo extraInfo, bool isSelectionExport = false) {
      LanguagePair = langPair;
      DocumentName = docName;
      DocumentGuid = docGuid;
      DocumentBirthId = docBirthId;
      ExportExtraInfo = extraInfo;
      IsSelectionExport = isSelectionExport;
    }


    /// <summary>
    /// Clones the embedded documents, for convenient use by clone methods of inheriting classes
    /// </summary>
    protected List<EmbeddedDocument> cloneEmbededDocuments() {
      List<EmbeddedDocument> result = new List<EmbeddedDocument>();

      foreach (EmbeddedDocument originalEmbDoc in EmbeddedDocuments) {
        result.Add(new EmbeddedDocument(originalEmbDoc.DocumentName, originalEmbDoc.FilePath, originalEmbDoc.FilterName, originalEmbDoc.IsImage, originalEmbDoc.OriginalSourcePath));
      }

      return result;
    }

    /// <summary>
    /// A definition of an embedded document inside a .mqxlz package
    /// </summary>
    public class EmbeddedDocument {

      /// <summary>
      /// Here you can specify the name of the embedded skeleton plus ext (e.g. MyEmbedded.docx)
      /// </summary>
      public readonly string DocumentName;

      /// <summary>
      /// Here you can specify the full path of the embedded skeleton (e.g. c:\temp\MyEmbeddedWithColorIsRed.docx
      /// </summary>
      public readonly string FilePath;

      /// <summary>
      /// The filter that shall be associated with the embedded document.
      /// If static filters are used, this is not worth bothering, as rentaZo will autofind it for you
      /// </summary>
      public readonly string FilterName;

      /// <summary>
      /// Specifies whether the embedded lib is an image or not
      /// </summary>
      public readonly bool IsImage;

      /// <summary>
      /// The full path of the original source path of the embedded file
      /// </summary>
      public readonly string OriginalSourcePath;

      /// <summary>
      /// Constructor
      /// </summary>
      public EmbeddedDocument(string documentName, string filePath, string filterName, bool isImage, string sourcePath) {
        DocumentName = documentName;
        FilePath = filePath;
        FilterName = filterName;
        IsImage = isImage;
        OriginalSourcePath = sourcePath;
      }
    }

    /// <summary>
    /// A simple immutable info container class,
    /// that in the constructor defines the comment export behaviour
    /// </summary>
    public class CommentExportBehaviourInfo {

      public bool ExportInfoLevelComments { get; private set; }
      public bool ExportWarningLevelComments { get; private set; }
      public bool ExportErrorLevelComments { get; private set; }
      public bool ExportOtherLevelComments { get; private set; }

      /// <summary>
      /// Constructor for defining a CommentExportBehaviour with individual markings.
      /// Each bool value defines if its respective comment type shall be exported or not.
      /// </summary>
      public CommentExportBehaviourInfo(bool exportInfoLevelComments, bool exportWarningLevelComments, bool exportErrorLevelComments, bool exportOtherLevelComments) {
        ExportErrorLevelComments = exportErrorLevelComments;
        ExportInfoLevelComments = exportInfoLevelComments;
        ExportOtherLevelComments = exportOtherLevelComments;
        ExportWarningLevelComments = exportWarningLevelComments;
      }

      /// <summary>
      /// This is the default comment export behaviour. It exports no comments whatsoever.
      /// </summary>
      public static CommentExportBehaviourInfo DefaultCommentExportBehaviour {
        get { return new CommentExportBehaviourInfo(false, false, false, false); }
      }
    }

    /// <summary>
    /// A simple wrapper with immutable properties to provide info about additions to code page conversions and comment export operations
    /// </summary>
    public class ExportAdditionalInfo {
      public readonly FontSubstitutionData FontSubstitutionData;
      public readonly CommentExportBehaviourInfo CommentExportBehaviour;
      public readonly DocumentComments DocumentComments;
      public readonly TrackChangesExport TrackChangesExportType;


      /// <summary>
      /// All four values are stored without null checks, so consumers must handle null font data or
      /// comments themselves.
      /// </summary>
      public ExportAdditionalInfo(FontSubstitutionData fontSubstitutionData, CommentExportBehaviourInfo commentExportBehaviour, DocumentComments docComments, TrackChangesExport trackChangesExportType) {
        FontSubstitutionData = fontSubstitutionData;
        CommentExportBehaviour = commentExportBehaviour;
        DocumentComments = docComments;
        TrackChangesExportType = trackChangesExportType;
      }
    }

    /// <summary>
    /// Indicates how track changes shall be handled during the export process.
    /// </summary>
    public enum TrackChangesExport {
      /// <summary>
      /// Accept all the changes.
      /// </summary>
      Accept,
      /// <summary>
      /// Reject all the changes.
      /// </summary>
      Reject,
      /// <summary>
      /// Export track changes as track changes, the background document may or may not be configured to start
      /// recording the changes being made to the external document.
      /// </summary>
      Export
    }


  }
}
