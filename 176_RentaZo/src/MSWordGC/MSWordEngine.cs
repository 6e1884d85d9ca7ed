/*
 * Ties a checking language to two hidden Word documents, one that receives the text to check and
 * one used as scratch space, and hands both to each session it creates. Setting Language maps the
 * code through the shared grammar dictionary collection and applies the result to the whole
 * content of the first document, so that collection must exist before an engine is built. Disposal
 * closes and releases both documents once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using RentaZo.GCInterfaces;
using Word = Microsoft.Office.Interop.Word;
using System.Reflection;

namespace RentaZo.MSWordGC
{
    public class MSWordEngine : IEngine, IDisposable
    {
        private string language;
        private Word.Document document;
        private Word.Document grammarCheckerDocument;

        private bool disposed;

        public string Language
        {
            get { return language; }
            set
            {
                language = value;
                if (document != null)
                {
                    var languageID = GrammarDictionaryCollection.Instance.GetLanguageID(language);
                    document.Content.LanguageID = languageID;
                }
            }
        }

        public MSWordEngine(Word.Document doc, Word.Document grammarCheckerDoc, string lang)
        {
            // document must be assigned before Language so that the setter applies the language ID
            // to it.
            document = doc;
            grammarCheckerDocument = grammarCheckerDoc;
            Language = lang;
        }

        public Image SmallIcon
        {
            get { return null; }
        }

        public ISession CreateSession()
        {
            // Every session shares this engine's two documents; closing them is left to the
            // engine's disposal.
            return new MSWordSession(document, grammarCheckerDocument);
        }

        public void Dispose()
        {
            dispose();
            GC.SuppressFinalize(this);
        }

        ~MSWordEngine()
        {
            dispose();
        }

#pragma warning disable
        private void dispose()
        {
            // The flag makes any call after the first, whether a repeated Dispose or the
            // finalizer, do nothing.
            if (disposed)
                return;

            {
                object missingObj = Missing.Value;
                // Both documents are closed without saving; failures from Close and from releasing
                // the COM objects are ignored so that the fields are still cleared.
                object saveOptions = Word.WdSaveOptions.wdDoNotSaveChanges;
                try
                {
                    document.Close(ref saveOptions, ref missingObj, ref missingObj);
                    grammarCheckerDocument.Close(ref saveOptions, ref missingObj, ref missingObj);
                }
                catch { }
                try
                {
                    Marshal.ReleaseComObject(document);
                    Marshal.ReleaseComObject(grammarCheckerDocument);
                }
                catch (Exception ) { }
                finally
                {
                    document = null;
                    grammarCheckerDocument = null;
                }
            }

            disposed = true;
        }
    }
}
