/*
 * Declares the per-file view used during import: a settable file name, the path, relative path and
 * extension, a settable skip flag, the import status, and any known problem with its message and
 * mismatched source and target languages.
 */
using System;

namespace RentaZo.DocConverterConfiguration
{
  public interface IImportTaskProvider
  {
    String FileName { get; set;}
    String FilePath { get; }
    String RelativePath { get; }
    
    String FileExtension { get; }

    bool Skip { get; set; }

    RentaZo.DocConverterFramework.Sdk.ImportTask.ImportStatus Status { get; }
    RentaZo.DocConverterFramework.Sdk.ImportTask.KnownIssues KnownProblem { get; }
    String LangMismatchSourceLang { get; }
    String LangMismatchTargetLang { get; }
    String KnownProblemMessage { get; }
  }
}
