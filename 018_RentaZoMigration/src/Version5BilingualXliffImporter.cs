/*
 * Imports one document from a bilingual XLIFF or zipped XLZ file produced by the older exporter,
 * and splits such a file into per-document import tasks. ExamineFile first scans the file with
 * VerifyOrigin, which collects one FileSection per file element with its id, languages and name,
 * and flags the sections that carry the expected tool and namespace markers. When every section is
 * flagged, each section becomes a cloned ImportTask that carries its own document id and
 * languages. ImportDocument then runs on each such task: it uses that id to pull the matching file
 * element through LegacyBilingXliffImporter, upgrades the rows and tag definitions, and writes the
 * results into the task's storage folders and aspects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using LanguageData = RentaZo.Languages.LanguageData;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Migration.Document;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Migration
{
  internal class Version5BilingualXliffImporter : IBilingualImporter, IDocumentExaminer
  {
    /// <summary>
    /// Holds the task that both ImportDocument and ExamineFile work from; ExamineFile clones it
    /// rather than the task passed in as input.
    /// </summary>
    private readonly ImportTask importTask;

    public Version5BilingualXliffImporter(ImportTask importTask)
    {
      this.importTask = importTask;
    }

    public void ImportDocument()
    {
      string fileExt = Path.GetExtension(importTask.ImportOptions.OriginalPath);
      string filePath = importTask.ImportOptions.OriginalPath;

      LegacyTranslationDocXliffImportPolicy bilingualPolicy = new LegacyTranslationDocXliffImportPolicy();
      bilingualPolicy.SkeletonsFolder = importTask.StorageFolder;
      bilingualPolicy.PreviewFolder = importTask.PreviewStorageFolder;
      bilingualPolicy.ImportVersionHistory = true;

      // The encoding is read from the XML declaration first, defaulting to UTF-8, so that the
      // importer's StreamReader decodes the same bytes the same way.
      Encoding enc = LegacyBilingXliffImporter.GetFileEncoding(fileExt, filePath);
      LegacyBilingXliffImporter ar = new LegacyBilingXliffImporter(bilingualPolicy, new FileStream(filePath, FileMode.Open, FileAccess.Read), fileExt.ToUpper(CultureInfo.InvariantCulture) == ".XLZ", enc);
      // ParsedDocumentBirthId must have a value here, or Nullable.Value throws
      // InvalidOperationException; file elements whose id differs are skipped until the matching
      // one is found.
      ar.Import(importTask.ImportOptions.ParsedDocumentBirthId.Value);

      LegacyTranslationDocInfo info = bilingualPolicy.DocumentInfo;

      //Kapcsolás a belső forgalmiba:
      importTask.ImportOptions.ParsedDocumentBirthId = info.DocumentGuid;
      // ParsedDocumentBirthId is overwritten with the guid the policy read from the document, so
      // the task's id follows the imported content.
      importTask.ImportOptions.SetAspect(new XliffImportAspect
                                         {
                                           ExportPath = info.ExportPath,
                                           FilterName = info.FilterName,
                                           SourceFilePath = info.SourceFilePath
                                         });

      //Szöveg elmentése
      bool sourceLangIsRTL = LanguageData.IsRTL(importTask.SourceLangCode);
      // Only the first target language is used, so TargetLangCodes must hold at least one entry.
      bool targetLangIsRTL = LanguageData.IsRTL(importTask.ImportOptions.TargetLangCodes[0]);
      LabelTransformationDictionary labelTransMatrix;
      // The upgrade also fills labelTransMatrix, which the preview conversion below and the saved
      // conversion table both rely on, so this call must come first.
      importTask.Content.Add(LegacyMigrater.UpgradeTranslationRowCollection(info.Document.Data, out labelTransMatrix, sourceLangIsRTL, targetLangIsRTL, true, !info.IsAbstractDocument));

      PreviewConverter.ConvertPreviewFiles(
        importTask.PreviewStorageFolder,
        labelTransMatrix);

      //Tagdefinitiók elmentése
      importTask.TagDefinition = LegacyMigrater.UpgradeTagDefinitions(info.Document.Data.commonConfiguration, info.FilterName);

      // Abstract documents skip the conversion table, the skeleton configuration and the file
      // renames; their rows were upgraded above with the last flag false.
      if (!info.IsAbstractDocument)
      {
        //Labdic elmentése
        labelTransMatrix.Save(importTask.StorageFolder, "LabConversionTable.dat");

        //Skeleton elmentése
        using (FileStream doc = File.Create(Path.Combine(importTask.StorageFolder, "doc.config")))
          info.Document.Data.commonConfiguration.SaveDataContent(doc);

        string fileName;

        // Only the first match of each extension is renamed to the fixed doc.* name;
        // FirstOrDefault returns null when the folder holds none, and the rename is skipped.
        fileName = Directory.GetFiles(importTask.StorageFolder, "*.mrd").FirstOrDefault();
        if (fileName != null)
          IOHelper.MoveFileRetry(fileName, Path.Combine(Path.GetDirectoryName(fileName), "doc.mrd"));

        fileName = Directory.GetFiles(importTask.StorageFolder, "*.med").FirstOrDefault();
        if (fileName != null)
          IOHelper.MoveFileRetry(fileName, Path.Combine(Path.GetDirectoryName(fileName), "doc.med"));

        fileName = Directory.GetFiles(importTask.StorageFolder, "*.ied").FirstOrDefault();
        if (fileName != null)
          IOHelper.MoveFileRetry(fileName, Path.Combine(Path.GetDirectoryName(fileName), "doc.ied"));
      }

      //verziókezelési history eltárolása
      if (bilingualPolicy.RowHistories != null && bilingualPolicy.RowHistories.Count > 0)
      {
        // Each history entry keeps, per row and in row order, the minor version that row was last
        // saved at, cast to int; no aspect is set when the policy returned no histories.
        VersioningAspect innerFormat = new VersioningAspect();
        innerFormat.CurrentRowHistory = new List<VersioningAspect.RowHistoryData>();
        innerFormat.CurrentMajorVersionInfo = bilingualPolicy.MajorVersionInfo;

        foreach (var historyData in bilingualPolicy.RowHistories)
          innerFormat.CurrentRowHistory.Add(new VersioningAspect.RowHistoryData
                                            {
                                              RowHistory = LegacyMigrater.UpgradeTranslationRowCollection(historyData, sourceLangIsRTL, targetLangIsRTL, false, true),
                                              LastSavedMinorVersion = historyData.Select(x=>(int)x.SourceSegment.LastSavedMinorVersion).ToList()
                                            });

        importTask.ImportOptions.SetAspect(innerFormat);
      }

      // Reaching this line means no step above threw; failures propagate to the caller without
      // setting a status here.
      importTask.Status = ImportTask.ImportStatus.Successful;
    }

    public List<ImportTask> ExamineFile(ImportTask input, RentaZo.Common.IProgressContext progress, Func<ImportTask, RentaZo.Common.IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
    {
      string filepath = input.ImportOptions.OriginalPath;
      string fileExt = Path.GetExtension(filepath);
      // VerifyOrigin returns null on any read failure, which then takes the fallback path below.
      var fileSections = VerifyOrigin(filepath, fileExt);

      // If the scan failed, found no file element, or any section lacks the markers, the whole
      // file is treated as one task and the importer's own task is returned unchanged.
      if (fileSections == null || fileSections.Count == 0 || !fileSections.All(s => s.RentaZoBilingualXliff))
        return new List<ImportTask> () {importTask};

      return fileSections.Select(s =>
      {
        // One task is built per file element. For example, a file with two file elements for
        // German and French targets yields two tasks, each limited to its single target language.
        ImportTask inputOfSection = importTask.CloneForTaskReproduction();

        //TU target lang asszociálása
        inputOfSection.ImportOptions.SetTargetLanguages(Array.AsReadOnly(new string[]{s.TargetLang}), new List<string>() { s.TargetLang });
        
        //TU ImportConfig
        inputOfSection.ImportOptions.ImportConfig = importTask.ImportOptions.ImportConfig != null ? importTask.ImportOptions.ImportConfig.Clone() : null;

        //TU source language konzisztencia-check: ha a xliff forrásnyelve nem egyezik meg az importTask languageeivel
        if(s.SourceLang != inputOfSection.SourceLangCode || !importTask.ImportOptions.TargetLangCodes.Contains(s.TargetLang))
        {
          // A mismatched section is still returned, marked as an error. For example, a section
          // with source eng against a task source of hun, or a target missing from the task's
          // target list, gets LangMismatchError, and the detected codes are kept for reporting.
          inputOfSection.KnownProblem = ImportTask.KnownIssues.LangMismatchError;
          inputOfSection.ImportError = new Exception("Source language mismatch.");
          inputOfSection.Status = ImportTask.ImportStatus.Error;

          inputOfSection.KnownProblemLangMismatchDocSourceLang = s.SourceLang;
          inputOfSection.KnownProblemLangMismatchDocTargetLang = s.TargetLang;
        }

        //TU filename
        if(!Path.IsPathRooted(s.DocumentName))
          inputOfSection.ImportOptions.DocumentName = s.DocumentName;

        //TU guid
        inputOfSection.ImportOptions.ParsedDocumentBirthId = s.DocumentId;

        // These detected values come from the section, not the task, so later steps see the
        // languages actually stated in the file.
        inputOfSection.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.XLIFF;
        inputOfSection.DetectedSourceLanguage = s.SourceLang;
        inputOfSection.DetectedTargetLanguages = new string[]{s.TargetLang};

        inputOfSection.ImportOptions.SetAspect(new XliffImportExaminationBeforeConfigAspect(true));
        return inputOfSection;
      }).ToList();
    }

    public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, RentaZo.Common.IProgressContext progress, Func<ImportTask, RentaZo.Common.IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
    {
      // No further splitting is done after user configuration; the input task is passed through as
      // is.
      return new List<ImportTask>() { input };
    }

    public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
    {
      List<string> embeddedRelativePaths = new List<string>();
      return embeddedRelativePaths;
    }

    /// <summary>
    /// This examiner does not support the language intersection check; calling it always throws.
    /// </summary>
    public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input) => throw new NotSupportedException();

    /// <summary>
    /// Scans the whole XLIFF stream once and returns one FileSection per file start element in
    /// document order. Any exception, including one from a zip without an XLIFF entry, makes it
    /// return null.
    /// </summary>
    private static List<FileSection> VerifyOrigin(string filepath, string fileExt)
    {
      List<FileSection> inputOfSections = new List<FileSection>();

      FileSection inputOfSection = null;

      XmlTextReader xliff = null;
      ZipInputStream zip = null;

      try
      {
        if (fileExt.ToUpper(CultureInfo.InvariantCulture) == ".XLZ")
        {
          //Zip kitömörítés
          zip = new ZipInputStream(new FileStream(filepath, FileMode.Open, FileAccess.Read));
          // Entries are skipped until one has an .xlf, .xlif or .xliff extension. If none does,
          // GetNextEntry returns null, ze.Name throws, and the outer catch yields null.
          ZipEntry ze = zip.GetNextEntry();
          string entryExt = Path.GetExtension(ze.Name).ToLower(CultureInfo.InvariantCulture);
          while ((entryExt != ".xlf") && (entryExt != ".xlif") && (entryExt != ".xliff"))
          {
            ze = zip.GetNextEntry();
            entryExt = Path.GetExtension(ze.Name).ToLower(CultureInfo.InvariantCulture);
          }

          // The entry is copied fully into memory and rewound, so the XML reader parses the
          // decompressed bytes from the start.
          MemoryStream ms = new MemoryStream();
          byte[] buffer = new byte[65536];
          while (true)
          {
            int len = zip.Read(buffer, 0, buffer.Length);
            if (len <= 0) break;
            ms.Write(buffer, 0, len);
          }
          ms.Position = 0;
          xliff = new XmlTextReader(ms);
        }
        else
          xliff = new XmlTextReader(new StreamReader(filepath));

        // fileOpenDoc and fileOpenMQTool are reset at each file start, while the three tool
        // attribute results and the namespace result keep their last values until a later tool
        // element sets them again.
        bool fileOpenDoc = false;
        bool fileOpenMQTool = false;
        bool fileOpenMQToolFound = false;
        bool fileOpenMQToolCompanyBridarix = false;
        bool fileOpenMQToolCompanyBridarixFound = false;
        bool fileOpenMQToolTypeCompanyIsSuperIsFound = false;

        // DTDs are ignored so the scan does not fail on a document type declaration.
        xliff.DtdProcessing = DtdProcessing.Ignore;
        while (!xliff.EOF)
        {
          try
          {
            // Resolution failures from Read are swallowed and the loop continues from wherever the
            // reader stopped.
            xliff.Read();
          }
          catch (System.Net.WebException)
          {
          }
          catch (System.IO.FileNotFoundException)
          {
          }

          // Matching is by qualified name, so file, header and tool elements written with a prefix
          // are not counted here.
          switch (xliff.Name)
          {
            case "file":
              if (xliff.NodeType == XmlNodeType.Element)
              {
                fileOpenDoc = false;
                fileOpenMQTool = false;
                inputOfSection = new FileSection();
                inputOfSections.Add(inputOfSection);
              }

              // Attributes are only found on the start tag; on the closing tag MoveToAttribute
              // returns false and these reads are skipped.
              if (xliff.MoveToAttribute("mq:id"))
              {
                inputOfSection.DocumentId = new Guid(xliff.Value);
                xliff.MoveToElement();
              }

              if (xliff.MoveToAttribute("source-language"))
              {
                // Two-letter codes from the file are converted to three-letter codes, the form
                // compared with the task's language codes in ExamineFile.
                inputOfSection.SourceLang = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value);
                xliff.MoveToElement();
              }

              if (xliff.MoveToAttribute("target-language"))
              {
                inputOfSection.TargetLang = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(xliff.Value);
                xliff.MoveToElement();
              }

              if (xliff.MoveToAttribute("original"))
              {
                inputOfSection.DocumentName = xliff.Value;
                xliff.MoveToElement();
              }

              // A section is flagged only at its closing tag, and only when a header and a tool
              // element with all expected marker values have been seen and the id, both languages
              // and the name were present.
              if(xliff.NodeType == XmlNodeType.EndElement)
                if(fileOpenDoc && fileOpenMQTool && fileOpenMQToolFound && fileOpenMQToolCompanyBridarix && fileOpenMQToolCompanyBridarixFound && fileOpenMQToolTypeCompanyIsSuperIsFound)
                  if (inputOfSection != null)
                    if (inputOfSection.DocumentId != Guid.Empty && inputOfSection.SourceLang != null && inputOfSection.TargetLang != null && inputOfSection.DocumentName != null)
                      inputOfSection.RentaZoBilingualXliff = true;
              break;
            case "header":
              if (xliff.NodeType == XmlNodeType.Element)
                fileOpenDoc = true;
              break;
            case "tool":
              if (xliff.NodeType == XmlNodeType.Element)
              {
                fileOpenMQTool = true;

                // Each flag is true only for an exact, case-sensitive match of its fixed literal
                // value.
                if (xliff.MoveToAttribute("tool-id"))
                  fileOpenMQToolFound = xliff.Value == "MQ";

                if (xliff.MoveToAttribute("tool-name"))
                  fileOpenMQToolCompanyBridarix = xliff.Value == "RentaZo";

                if (xliff.MoveToAttribute("tool-company"))
                  fileOpenMQToolCompanyBridarixFound = xliff.Value == "Bridarix";

                // The "mq" prefix must map to the namespace URI "MQXliff", the same value as
                // RentazoXliffNamespaceURI.
                Dictionary<string, string> scope = new Dictionary<string, string>(xliff.GetNamespacesInScope(System.Xml.XmlNamespaceScope.All));
                if (scope.ContainsKey("mq"))
                {
                  string ns = scope["mq"];
                  fileOpenMQToolTypeCompanyIsSuperIsFound = ns == "MQXliff";
                }
              }
              break;
          }
        }
      }
      catch
      {
        return null;
      }
      finally
      {
        // Both readers are closed whether the scan succeeds or fails; the zip reference stays null
        // for plain XLIFF input.
        if (xliff != null)
          xliff.Close();
        if (zip != null)
          zip.Close();
      }
      return inputOfSections;
    }

    public string LogicalFilterName
    {
      get { return "Version5BilingualXliffImporter"; }
    }

    /// <summary>
    /// Per-file-element scan result; RentaZoBilingualXliff stays false and DocumentId stays
    /// Guid.Empty unless the scan sets them.
    /// </summary>
    private class FileSection
    {
      public bool RentaZoBilingualXliff;
      public string SourceLang;
      public string TargetLang;
      public string DocumentName;
      public Guid DocumentId;
    }
  }
}
