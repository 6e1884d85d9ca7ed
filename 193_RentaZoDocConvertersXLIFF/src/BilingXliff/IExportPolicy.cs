/*
 * Declares the steps an XLIFF export implementation supplies: loading its data from a document and
 * export options, writing the file open tag, a header and individual rows through an
 * XmlTextWriter, reporting cancellation, and deleting files afterwards.
 */
using System.Xml;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Project;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info (the namespaces of the older copy are in no part)

namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
    public interface IExportPolicy
    {
        int RowCount { get; }
        string NamespaceURI { get; }

        bool IsCancelled(ProgressForm progressForm);
        void UpdatePolicyData(IDocumentInfo di, BiLingualExportOption biLingualExportOption, string workingDir, ProgressForm progressForm);
        void OpenFileTag(XmlTextWriter xliff);
        void WriteRow(XmlTextWriter xliff, int i);
        /// <summary>
        /// usedProgress is passed by ref, so an implementation can change the caller's running
        /// progress total while it writes the header.
        /// </summary>
        void WriteHeader(XmlTextWriter xliff, ref long usedProgress);
        string ConvertToANSIString(string name);
        void CleanUpFiles(List<string> usedFiles);
    }
}
