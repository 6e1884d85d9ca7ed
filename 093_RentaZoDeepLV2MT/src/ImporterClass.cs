using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.DeepLV2MT
{
    /// <summary>
    /// Treats both line feed and the chosen separator as term delimiters, so each line is read as a
    /// sequence of terms.
    /// </summary>
    internal class ImporterClass : CsvParserBase
    { 
        char separatorChar;

        protected override bool isSep(char ch)
        {
            return ch == '\n' || ch == this.separatorChar;
        }

        internal ImporterClass(string file, char separator): base(file)
        {
            this.separatorChar=separator;
        }

        ///<summary>Glossary import DeepL. </summary> 
        /// <param name="fileInfo"> Delimited glossary file for UTF8 (not UTF8-BOM) encoding. </param> 
        // The separator, for example can be in csv an comma
        // in the source is the multiple target separated with semicolon (for example 'av.; avenue')
        // the source term is unique
        // block to parse the glossary
        // in the begining the separator is in the fqTerms, we stop till the '\n'
        // remove empty and whitespace terms (there are in the terms only if there is more targets)
        internal GlossaryImportResult DoImport(FileInfo fileInfo)
        {
            // Open file to read
             var FileChartered = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.None);
            try
            {
            sr = new StreamReader(FileChartered, Encoding.UTF8); 

            GlossaryImportResult result = new GlossaryImportResult();
            // Each pass reads one line; exactly two non-blank terms, source then target, are
            // accepted.
            while (this.peek() >= 0)
            {
                Queue<string> fqTerms = new Queue<string>();
                do
                {
                    string term = nextTerm();
                    // Blank terms are dropped, so empty fields do not count towards the two
                    // required terms.
                    if(!String.IsNullOrEmpty(term) && !String.IsNullOrWhiteSpace(term))
                    {
                        fqTerms.Enqueue(term);
                    }
                } while (closingChar != '\n');

                // More than two terms means an extra separator inside the source or target.
                if(fqTerms.Count>2)
                {
                    result.importResult = GlossaryImportResult.GlossaryImportResultState.InvalidCharacterInSourceOrTarget;
                    return result;
                }
                else if(fqTerms.Count<2)
                {
                    result.importResult = GlossaryImportResult.GlossaryImportResultState.InvalidEntrySeparationOrEmptySourceOrTarget;
                    return result;
                }

                string sourceTerm = fqTerms.Dequeue().Trim();
                // The duplicate check and the stored key both use the trimmed source.
                if (result.glossaryEntries.ContainsKey(sourceTerm))
                {
                    result.importResult = GlossaryImportResult.GlossaryImportResultState.DuplicateInSource;
                    return result;
                }
                fqTerms.Peek();
                result.glossaryEntries.Add(sourceTerm.Trim(), fqTerms.Dequeue().Trim());
            }
            // A file whose lines were all rejected stops earlier; this catches a file with no
            // lines at all.
            if(result.glossaryEntries.Count == 0)
            {
                result.importResult = GlossaryImportResult.GlossaryImportResultState.EmptyGlossary;
                return result;
            }
            result.importResult = GlossaryImportResult.GlossaryImportResultState.Correct;
            return result;
            }
            finally
            {
                FileChartered.Dispose();
            }
        }
    }
}
