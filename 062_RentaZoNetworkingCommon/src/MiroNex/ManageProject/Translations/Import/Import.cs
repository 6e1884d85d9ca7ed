/*
 * Holds the contracts for importing documents into a project. An ExamineRequest lists uploaded
 * files, each optionally tied to a document to reimport. The reply is a BatchExamineResult: one
 * ExamineResult per file, with allowed and recommended actions, a recommended filter and config,
 * and any anomalies. ImportDocumentsRequest carries the chosen per-file settings and options, and
 * DocumentImportResults wraps what the server returns. BatchExamineResult and
 * ImportDocumentsRequest both carry an ImportPath string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;

[DataContract]
public class ActionWithLanguages {
  [DataMember]
  public ImportActions ImportAction;

  [DataMember]
  public string[] TargetLanguages;

  /// <summary>
  /// Name of the document to update for the action, kept as a string rather than a Guid.
  /// </summary>
  [DataMember]
  public string DocToUpdate;
}

[DataContract]
public class BatchExamineResult {
  public BatchExamineResult(ExamineResult[] examineResult, string importPath) {
    ExamineResults = examineResult;
    ImportPath = importPath;
  }

  [DataMember]
  public ExamineResult[] ExamineResults;

  [DataMember]
  public string ImportPath;
}

[DataContract]
public class DocumentImportResults {
  public DocumentImportResults(ServerDocumentImportResult[] results) {
    Results = results;
  }

  [DataMember]
  public readonly ServerDocumentImportResult[] Results;
}

[DataContract]
public class ExamineFileRequest {
  public ExamineFileRequest(
    UploadedFile uploadedFile,
    Guid? documentIdToReimport) {
    this.UploadedFile = uploadedFile;
    DocumentIdToReimport = documentIdToReimport;
  }

  [DataMember]
  public readonly UploadedFile UploadedFile;

  [DataMember]
  public readonly Guid? DocumentIdToReimport;
}

[DataContract]
public class ExamineRequest {
  public ExamineRequest(
    Guid projectId,
    ExamineFileRequest[] files) {
    ProjectId = projectId;
    Files = files;
  }

  [DataMember]
  public readonly Guid ProjectId;

  [DataMember]
  public readonly ExamineFileRequest[] Files;
}

[DataContract]
public class ExamineResult {
  [DataMember]
  public Guid UploadedFileId;

  [DataMember]
  public string RelativeStoragePath;

  [DataMember]
  public string FileName;

  [DataMember]
  public string Extension;

  /// <summary>
  /// AllowedActions lists every action the file permits, each with its own target languages.
  /// RecommendedAction and RecommendedFilterAndConfig are single preselected choices.
  /// </summary>
  [DataMember]
  public ActionWithLanguages[] AllowedActions;

  [DataMember]
  public FilterAndConfig RecommendedFilterAndConfig;

  [DataMember]
  public ActionWithLanguages RecommendedAction;

  [DataMember]
  public BilingualFormats BilingualType;

  [DataMember]
  public string CustomerPortalProjectId;

  [DataMember]
  public ImportAnomaly[] Anomalies;
}

[DataContract]
public class FilterConfigInfo {
  [DataMember]
  public string ConfigName;

  [DataMember]
  public Guid Id;

  [DataMember]
  public FilterConfigType MetadataType;

  [DataMember]
  public bool NotSupported;
}

[DataContract]
public class FilterInfo {
  [DataMember]
  public string LocalizedName;

  [DataMember]
  public string FilterName;

  /// <summary>
  /// Maps a Guid to each configuration available for this filter. NotSupported on an entry marks a
  /// config that is listed but flagged.
  /// </summary>
  [DataMember]
  public Dictionary<Guid, FilterConfigInfo> Configs;
}

[DataContract]
public class ImportAnomaly {
  [DataMember]
  public ImportAnomalyType AnomalyType;

  /// <summary>
  /// Holds the document's language pair for anomalies of the language-mismatch kind.
  /// </summary>
  [DataMember]
  public LanguagePair LangMismatchDocLangPair;
}

[DataContract]
public class ImportDocumentsRequest {
  public ImportDocumentsRequest(
    Guid projectId,
    IEnumerable<ImportFileSettings> filesToImport,
    string importPath,
    Guid? documentIdToReimport,
    ImportOptions importOptions,
    UpdateOptions updateOptions) {
    ProjectId = projectId;
    // Materialises the file settings once, so a lazy sequence is evaluated at construction and a
    // null argument throws ArgumentNullException.
    FilesToImport = filesToImport.ToArray();
    DocumentIdToReimport = documentIdToReimport;
    ImportOptions = importOptions;
    UpdateOptions = updateOptions;
    ImportPath = importPath;
  }

  [DataMember]
  public Guid ProjectId;

  [DataMember]
  public ImportFileSettings[] FilesToImport;

  [DataMember]
  public Guid? DocumentIdToReimport;

  [DataMember]
  public string ImportPath;

  [DataMember]
  public ImportOptions ImportOptions;

  [DataMember]
  public UpdateOptions UpdateOptions;
}
