/*
 * Renders a JSON document as an indented HTML preview. The constructor copies the embedded
 * stylesheet into the preview folder and opens doc.htmlp with an XHTML head. A caller then reports
 * each token through the internal methods, and Dispose ends the page. Each open object has a stack
 * entry that stays true until its first member arrives; that first member raises the indentation
 * once, and closing a non-empty object lowers it again so the closing brace lines up with the
 * opening one.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Json
{
    internal class PreviewCreator : System.IDisposable
    {
        IFileSystem fileSystem;
        Stream backgroundFile;
        StreamWriter preview;

        /// <summary>
        /// Member nesting depth; each level adds 20pt of left padding, so a depth of 3 gives 60pt.
        /// </summary>
        int indentation;

        /// <summary>
        /// One entry per open object, true while that object has no member yet; the top entry is
        /// the innermost object.
        /// </summary>
        Stack<bool> isCurrentObjectEmpty = new Stack<bool>();

        public PreviewCreator(string previewFolderPath)
        {
            // Assigned before startHtmlPreview, which writes both files through it.
            fileSystem = DocConverterFileSystem.Default;
            startHtmlPreview(previewFolderPath);
        }

        private void startHtmlPreview(string previewFolder)
        {
            string css;
            // If the resource is absent the stream is null, and the StreamReader constructor
            // throws ArgumentNullException.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.Json.preview.css"))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    css = reader.ReadToEnd();
                }
            }
            // FileMode.Create overwrites an existing stylesheet, and writing it beside doc.htmlp
            // lets the relative link in the head resolve.
            using (var cssFileToWrite = fileSystem.FileStream.New(Path.Combine(previewFolder, "preview.css"), FileMode.Create))
            using (var sw = new StreamWriter(cssFileToWrite, Encoding.UTF8))
            {
                sw.Write(css);
            }
            // Unlike the stylesheet, this stream stays open for the object's whole lifetime and is
            // released only in Dispose.
            backgroundFile = fileSystem.File.Create(Path.Combine(previewFolder, "doc.htmlp"));
            preview = new StreamWriter(backgroundFile);
            preview.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            preview.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            preview.WriteLine("<head>");
            preview.WriteLine("<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
            preview.WriteLine("<title>Untitled 1</title>");
            preview.WriteLine("<link href=\"preview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            preview.WriteLine("</head>");
            preview.WriteLine("<body>");
        }

        /// <summary>
        /// Dispose writes the end of the document, so no print method may be called after it.
        /// </summary>
        public void Dispose()
        {
            closePreview();
             preview.Dispose();
             backgroundFile.Dispose();
        }

        private void closePreview()
        {
            preview.WriteLine("</html>");
             preview.Close();
        }

        private void printHtmlParagraphStart()
        {
             preview.WriteLine("<p style = \"padding-left: " + (indentation * 20).ToString() + "pt;\" >");
        }

        private void printHtmlParagraphEnd()
        {
             preview.WriteLine("</p>");
        }

        private void printHtmlStructural(string text)
        {
            // Escaping "&" before "<" keeps the "&" of "&lt;" from being escaped again.
            preview.Write("<span>" + text.Replace("&", "&amp;").Replace("<", "&lt;") + "</span>");
        }

        /// <summary>
        /// Writes an empty paragraph at the current indentation, which separates consecutive root
        /// values.
        /// </summary>
        internal void PrintRootValueBoundary()
        {
             printHtmlParagraphStart();
             printHtmlParagraphEnd();
        }

        internal void StartArray()
        {
             printHtmlStructural("[");
        }

        internal void CloseArray()
        {
             printHtmlStructural("]");
        }

        internal void PrintArrayOrMemberSeparator()
        {
            contentEncountered();
             printHtmlStructural(", ");
        }

        /// <summary>
        /// Marks the innermost object as having content; it does nothing when no object is open or
        /// the object is already marked.
        /// </summary>
        private void contentEncountered()
        {
            if(isCurrentObjectEmpty.Count > 0 && isCurrentObjectEmpty.Peek())
            {
                isCurrentObjectEmpty.Pop();
                isCurrentObjectEmpty.Push(false);
            }
        }

        internal void StartObject()
        {
             printHtmlStructural("{");
            isCurrentObjectEmpty.Push(true);
        }

        internal void CloseObject()
        {
            // Peek throws on an empty stack, so every CloseObject needs a matching StartObject. A
            // non-empty object ends its last member's paragraph here, drops one level and opens a
            // new paragraph, so the brace prints at the object's own depth.
            if(isCurrentObjectEmpty.Peek() == false)
            {
                 printHtmlParagraphEnd();
                indentation--;
                 printHtmlParagraphStart();
            }
             printHtmlStructural("}");
            isCurrentObjectEmpty.Pop();
        }

        internal void StartMember()
        {
            // Only the first member of an object indents. For example, three members of a
            // top-level object all print at 20pt.
            if(isCurrentObjectEmpty.Count > 0 && isCurrentObjectEmpty.Peek())
            {
                indentation++;
                contentEncountered();
            }
             printHtmlParagraphStart();
        }

        internal void PrintJsonString(JsonFileString value)
        {
             preview.WriteLine("<span class='string'>\"" + value.Value.Replace("&", "&amp;").Replace("<", "&lt;") + "\"</span>");
        }

        internal void PrintKeyValueSeparator()
        {
             printHtmlStructural(":");
        }

        internal void CloseMember()
        {
             printHtmlParagraphEnd();
        }

        internal void PrintJsonAtom(JsonFileNonStringAtomicValue jsonFileNonStringAtomicValue)
        {
             preview.WriteLine("<span class='atom'>" + jsonFileNonStringAtomicValue.Value.Replace("&", "&amp;").Replace("<", "&lt;") + "</span>");
        }

        internal void PrintRawHtmlMarkup(string value)
        {
             // The value is not escaped, so any markup in it reaches the page unchanged.
             preview.WriteLine("<span class='string'>\"" + value + "\"</span>");
        }
    }
}
