/*
 * Imports and exports WorldServer packages by handing the real work to an embedded SDLXLIFF
 * converter. On import, under a lock on the common storage folder object, it resolves a skeleton
 * directory and the file to read from the package. It then runs the SDLXLIFF import with its own
 * options and packs the resulting skeleton back into the caller's skeleton storage. On export it
 * builds a working directory inside a temporary folder and runs the SDLXLIFF export there. The
 * remaining members recognise this filter's saved configuration and report the languages found in
 * a package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer.Common;
using Testably.Abstractions;
using FileMode = System.IO.FileMode;
using FileAccess = System.IO.FileAccess;
using FileShare = System.IO.FileShare;
using Encoding = System.Text.Encoding;
using RentaZo.DocConverters.SDLXLIFF;

namespace RentaZo.DocConverters.WorldServerPB;

public class WorldServerPBConverter : ParagraphBasedConverterBase, IDocumentExaminer
{
  public const bool IsBilingualConst = true;

  public const string ExtensionDescriptionConst = "WorldServer sdlxliff files (*.wsxz, *.xlz)";

  /// <summary>
  /// One SDLXLIFF converter per instance; both import and export call it with the SdlxliffConfig
  /// held by the common WorldServer configuration.
  /// </summary>
  SDLXLIFFConverter sdlXliffConverter = new SDLXLIFFConverter();

  public override bool IsBilingual => IsBilingualConst;

  public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

  public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio,
    ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
  {
    // Precondition: the configuration must be a WorldServerPBConverterConfiguration, otherwise
    // config is null and the first config.commonConfig access below throws.
    WorldServerPBConverterConfiguration config = documentConverterConfigurationBase as WorldServerPBConverterConfiguration;
    ParagraphBasedImportResult importResult;
    // Imports that share the same CommonStorageDir object run one at a time, so skeleton
    // extraction, the nested import and packing into the shared folder do not interleave between
    // threads.
    lock (pbio.CommonStorageDir)
    {
      string skelDir =
        PackageImportHandler.GetSkeletDir(config.commonConfig.FileInfo, pbio.CommonStorageDir.Folder);
      string filePath = pbio.FilePath;
      // The nested import reads the file that PackageImportHandler resolves from the common config
      // and the common storage folder, not pbio.FilePath as passed in.
      filePath = PackageImportHandler.GetFilePath(config.commonConfig, pbio.FilePath, pbio.CommonStorageDir.Folder);

      pbio.ProgressListener.MaxProgress = 100;
      pbio.ProgressListener.CurrentProgress = 0;

      // Same settings as the caller's options, except the skeleton storage is the extracted
      // skelDir and the common storage is a new, separate CommonStorage.
      var importOptions = new ParagraphBasedImportOptions(filePath, pbio.CreatePreview, pbio.ProgressListener,
        skelDir, pbio.PreviewStorageDir, new CommonStorage(), pbio.MustNotEmitBreakingWS,
        pbio.SourceLangCode, pbio.TargetLangCodes, pbio.AllTargetLanguageCodesInEnvironment, pbio.IsPartOfFilterChain,
        null, false);

      importResult = sdlXliffConverter.ImportDocument(importOptions, config.commonConfig.SdlxliffConfig);

      // When the common config flags it, the result requires the minimum server version used for
      // split exports.
      if (config.commonConfig.VersionRestrictionNeeded)
      {
        importResult.MinRequiredVersion = ServerMinVersions.WorldServerSplitExportRestriction;
      }

      // Must follow the nested import, because it packs what that import left in skelDir into the
      // caller's SkeletonStorageDir.
      PackageImportHandler.PackSkeletonDirIntoMrd(importOptions.SkeletonStorageDir, pbio.SkeletonStorageDir,
        pbio.CommonStorageDir.Folder);
    }

    // The same configuration object that was passed in travels back with the result.
    importResult.ConfigAfterImport = config;
    return importResult;
  }

  public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo,
    ParagraphBasedConverterConfigBase config)
  {
    WorldServerPBConverterConfiguration realConfig = config as WorldServerPBConverterConfiguration;

    string tempDir = null;
    // tempDir only holds a usable path inside this using block.
    using (TempPathHelper.GetTempFolderForScope(out tempDir))
    {
      FileSystem.Directory.CreateDirectory(tempDir);

      docExportInfo.ProgressListener.MaxProgress = 100;
      docExportInfo.ProgressListener.CurrentProgress = 0;

      // A copy of the caller's export info, except that the skeleton storage is a working
      // directory that GetNewWorkingDir derives from tempDir and the original skeleton storage.
      ParagraphBasedDocumentExportInfo exportInfo =
        new ParagraphBasedDocumentExportInfo(docExportInfo.DocumentName, docExportInfo.DocumentGuid,
          docExportInfo.DocumentBirthId, docExportInfo.LanguagePair, docExportInfo.TargetPath,
          PackageExportHandler.GetNewWorkingDir(tempDir, docExportInfo.SkeletonStorageDir),
          docExportInfo.SourceFilePath,
          docExportInfo.UserNameInProject, docExportInfo.TranslatedImageFileName, docExportInfo.ProgressListener,
          docExportInfo.ExportExtraInfo, docExportInfo.IsSelectionExport);
      sdlXliffConverter.ExportDocument(sections, exportInfo, realConfig.commonConfig.SdlxliffConfig);
    }
  }

  public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null,
    string[] additionalFileNames = null)
  {
    return new WorldServerPBConverterConfiguration();
  }

  public override string ToString()
  {
    return "WorldServerSdlXliff filter";
  }

  public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
  {
    return configuration is WorldServerPBConverterConfiguration;
  }

  /// <summary>
  /// Scans elements up to the first RentaZoChainedFilterConfiguration or RentaZoFilterConfiguration
  /// and checks its filtername attribute. For example, &lt;RentaZoFilterConfiguration
  /// filtername="WorldServerXliff filter"&gt; gives true. No header, no attribute, another name or
  /// any exception (such as malformed XML) gives false.
  /// </summary>
  public override bool IsMyConfiguration(TextReader xmlConfigReader)
  {
    try
    {
      XmlTextReader reader = new XmlTextReader(xmlConfigReader);
      // With no resolver, external DTDs and entities are not fetched while parsing.
      reader.XmlResolver = null;

      bool foundRentazoFilterHeader = false;
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name == "RentaZoChainedFilterConfiguration" || reader.Name == "RentaZoFilterConfiguration")
          {
            foundRentazoFilterHeader = true;
            break;
          }
        }
      }

      if (!foundRentazoFilterHeader)
      {
        return false;
      }

      if (!reader.MoveToAttribute("filtername"))
      {
        return false;
      }

      return reader.Value == "WorldServerSdlXliff filter" || reader.Value == "WorldServerXliff filter";
    }
    catch
    {
      return false;
    }
  }

  public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress,
    Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
  {
    string sourceLang;
    string[] targetLangs;
    // The success flag is not checked, so the task receives whatever languages the out parameters
    // hold.
    PackageImportHandler.TryGetLanguagesFromFile(importTask.ImportOptions.OriginalPath, out sourceLang, out targetLangs);
    importTask.DetectedSourceLanguage = sourceLang;
    importTask.DetectedTargetLanguages = targetLangs;

    // The task is passed through unsplit, as a one-element list.
    return new List<ImportTask> { importTask };
  }

  public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress,
    Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
  {
    return new List<ImportTask> { input };
  }

  public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
  {
    // No embedded files are reported for any path.
    return new List<string>();
  }

  // Only the multilingual delimited filter is asked this (148's IDocumentExaminer member), as by the other filters.
  public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
  {
    throw new NotSupportedException();
  }
}
