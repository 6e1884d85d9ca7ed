/*
 * Writes the same YAML output to two files at once: a skeleton file with the raw text and label
 * placeholders, and an HTML preview. Both writers stay open from construction until Dispose closes
 * them. Each write method sends text to both, except end-of-line characters, which the HTML side
 * renders as <br /> lines.
 */
using System;
using System.IO;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Yaml
{
    public class SkeletAndHtmlWriter : IDisposable
    {
        #region Private members
        private StreamWriter skeletWriter;
        private StreamWriter htmlWriter;
        #endregion

        #region Ctor
        /// <summary>
        /// FileMode.Create truncates an existing skeleton file. If creating the HTML file fails,
        /// the already open skeleton writer is disposed before the exception is rethrown, so its
        /// file handle is not left open.
        /// </summary>
        public SkeletAndHtmlWriter(string skeletPath, string htmlPath)
        {
            var fs = DocConverterFileSystem.Default;
            skeletWriter = new StreamWriter(fs.File.Open(skeletPath, FileMode.Create));
            try
            {
                htmlWriter = new StreamWriter(fs.File.Create(htmlPath));
            }
            catch
            {
                skeletWriter.Dispose();
                throw;
            }
        }
        #endregion

        #region Public methods
        public void OpenHtmlTag()
        {
            htmlWriter.WriteLine("<html>");
        }

        public void CloseHtmlTag()
        {
            htmlWriter.WriteLine("</html>");
        }

        public void WriteIndentation(int indent)
        {
            for (int i = 1; i <= indent; i++)
            {
                skeletWriter.Write(" ");
                htmlWriter.Write(" ");
            }
        }

        public void Write(string text)
        {
            skeletWriter.Write(text);
            htmlWriter.Write(text);
        }

        /// <summary>
        /// The skeleton keeps the exact characters, while the HTML gets one &lt;br /&gt; line per
        /// \n. So "\r\n" gives one break and a lone "\r" gives none.
        /// </summary>
        public void WriteEndOfLineCharacters(string endOfLineChar)
        {
            skeletWriter.Write(endOfLineChar);
            for(int i = 0; i < endOfLineChar.Where(c => c == '\n').Count(); i++)
            {
                htmlWriter.WriteLine("<br />");
            }
        }

        //This is the LABx that contains the options of an option map or the nested properties of an object or the items of a list or sequence
        //This is not possible inside empty or inline mapping, sequence, or object attribute value.
        public void WriteLabelId(int labelId)
        {
            // For example, label 3 writes "labelId[3]" to the skeleton, and to the HTML a span
            // with data-labIdx="3" showing "LAB3".
            string txt = "labelId[" + labelId.ToString() + "]";
            skeletWriter.Write(txt);
            htmlWriter.Write("<span data-labIdx=\"" + labelId.ToString() + "\">LAB" + labelId.ToString() + "</span>");
        }

        public void Dispose()
        {
            skeletWriter.Close();
            htmlWriter.Close();
        }
        #endregion
    }
}
