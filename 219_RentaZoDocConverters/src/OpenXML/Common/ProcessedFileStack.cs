/*
 * Tracks nested file processing as a stack of normalised names. Start and end calls must pair up
 * last-in, first-out; a mismatched end, or any access while the stack is empty, throws.
 * Normalising removes every "mmq-", separator plus "_rels", and ".rels", so on Windows
 * "word\_rels\document.xml.rels" and "word\document.xml" map to the same entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.DocConverters.OpenXML.Common
{
  public class ProcessedFileStack
  {
    private readonly List<string> processedFileStack = new List<string>();

    private List<string> ProcessedFiles
    {
      get
      {
        if (this.processedFileStack.Count < 1)
          throw new Exception("No file processing has been started yet.");
        return this.processedFileStack;
      }
    }

    public string CurrentProcessedFile
    {
      get
      {
        return this.ProcessedFiles[this.ProcessedFiles.Count - 1];
      }
    }

    public void FileProcessingStarted(string fileName)
    {
      string replacement = fileName.Replace("mmq-", "");
      char directorySeparatorChar = Path.DirectorySeparatorChar;
      string oldValue = directorySeparatorChar.ToString() + "_rels";
      fileName = replacement.Replace(oldValue, "").Replace(".rels", "");
      this.processedFileStack.Add(fileName);
    }

    /// <summary>
    /// The name is normalised the same way as at start. It must equal the newest entry, and only
    /// then is that entry popped.
    /// </summary>
    public void FileProcessingEnded(string fileName)
    {
      string replacement = fileName.Replace("mmq-", "");
      char directorySeparatorChar = Path.DirectorySeparatorChar;
      string oldValue = directorySeparatorChar.ToString() + "_rels";
      fileName = replacement.Replace(oldValue, "").Replace(".rels", "");
      if (this.ProcessedFiles[this.ProcessedFiles.Count - 1] != fileName)
        throw new Exception("The last started file for processing is not matching the current file we ended processing.");
      this.ProcessedFiles.RemoveAt(this.ProcessedFiles.Count - 1);
    }
  }
}
