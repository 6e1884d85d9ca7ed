/*
 * Runs a grammar check on plain text through two Word documents: the text is written into the
 * first, and Word's reported grammatical errors are collected there. Each reported range is then
 * narrowed word by word by copying candidate fragments into the second document and asking whether
 * Word still finds an error. The result is a list of errors with their text, start position and
 * length in the first document. Both documents belong to the engine that created the session, and
 * disposal here only marks the session as disposed.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverters;
using RentaZo.GCInterfaces;
using Microsoft.Office.Interop.Word;

namespace RentaZo.MSWordGC
{
    public class MSWordSession : ISession
    {
        private Document doc;
        private Document grammarCheckerDocument;
        private WdLanguageID? checkedDocumentLanguage;

        bool disposed;

        public MSWordSession(Document doc, Document grammarCheckerDocument)
        {
            this.doc = doc;
            this.grammarCheckerDocument = grammarCheckerDocument;
        }

        public List<PlainTextGrammaticalError> CheckGrammar(string text, string language)
        {
            if (doc == null)
            {
                throw new Exception("doc is null");
            }

            // The two documents are locked in the same order, first doc then the checker, so
            // concurrent checks on the same documents take turns.
            lock (doc)
            {
                lock (grammarCheckerDocument)
                {
                    try
                    {
                        // Cleared so that the first probe in this call reads the language that is
                        // set below.
                        checkedDocumentLanguage = null;

                        var oldLangId = doc.Content.LanguageID;

                        doc.Content.Delete();
                        doc.Content.Text = text;

                        var wordLangId = GrammarDictionaryCollection.Instance.GetLanguageID(language);
                        doc.Content.LanguageID = wordLangId;

                        doc.Activate();

                        var gramaticalerrorRanges = new List<PlainTextGrammaticalError>();
                        foreach (Range gramaticalerror in doc.GrammaticalErrors)
                        {
                            findGrammarErrosRangesMorePrecisely(gramaticalerror, gramaticalerrorRanges);
                        }

                        return gramaticalerrorRanges;
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // COM failures give null rather than an empty list, so callers have to
                        // treat null as a failed check.
                        return null;
                    }
                }
            }
        }



        private void findGrammarErrosRangesMorePrecisely(Range grammaticalError, List<PlainTextGrammaticalError> gramaticalerrorRanges)
        {
            // The scope starts as the whole reported range, words 1 to its word count, and is
            // narrowed again and again until the remaining words no longer hold an error.
            var grammarCheckHelper = new GrammarCheckingScope(1, grammaticalError.Words.Count, grammaticalError.Text,
                grammaticalError);

            do
            {
                findGrammaticalErrorInAGivenText(grammaticalError, gramaticalerrorRanges, grammarCheckHelper);
            } while (hasGrammaticalError(grammarCheckHelper.TextToCheck));
        }

        private void findGrammaticalErrorInAGivenText(Range grammaticalError, List<PlainTextGrammaticalError> gramaticalerrorRanges, GrammarCheckingScope grammarCheckHelper)
        {
            // Shrinks from the right, then from the left, keeping the last index at which the
            // fragment still had an error. For a five-word range with the error in words 2 and 3,
            // End goes to 4, then 3, then 2, where words 1-2 are clean, and is set back to 3;
            // Start goes to 2, then 3, where word 3 alone is clean, and is set back to 2, so words
            // 2-3 are recorded.
            do
            {
                grammarCheckHelper.EndingWordIndex -= 1;
            } while (hasGrammaticalError(grammarCheckHelper.TextToCheck));

            grammarCheckHelper.EndingWordIndex++;

            do
            {
                grammarCheckHelper.StartingWordIndex += 1;
            } while (hasGrammaticalError(grammarCheckHelper.TextToCheck));

            grammarCheckHelper.StartingWordIndex--;

            // Start and length come from the Word positions of the first and last kept words;
            // suggestions are left null.
            gramaticalerrorRanges.Add(new PlainTextGrammaticalError(
            grammarCheckHelper.TextToCheck,
            grammarCheckHelper.GetWordStart(grammarCheckHelper.StartingWordIndex),
            grammarCheckHelper.GetWordEnd(grammarCheckHelper.EndingWordIndex) - grammarCheckHelper.GetWordStart(grammarCheckHelper.StartingWordIndex),
            suggestions: null));

            // Moves the window to the words after this error, up to the end of the range, so the
            // caller's loop looks for a further error in the same range.
            grammarCheckHelper.StartingWordIndex = grammarCheckHelper.EndingWordIndex + 1;
            grammarCheckHelper.EndingWordIndex = grammarCheckHelper.WordCount;
        }

        private bool hasGrammaticalError(string text)
        {
            // Empty text, which an inverted window produces, counts as error-free and ends the
            // narrowing loops.
            if (string.IsNullOrEmpty(text))
                return false;

            grammarCheckerDocument.Content.Delete();
            grammarCheckerDocument.Content.Text = text;

            // The language is read from the main document once per check and then reused for every
            // probe.
            if (!checkedDocumentLanguage.HasValue)
            {
                checkedDocumentLanguage = doc.Content.LanguageID;
            }

            grammarCheckerDocument.Content.LanguageID = checkedDocumentLanguage.Value;
            if (grammarCheckerDocument.GrammaticalErrors.Count > 0)
                return true;

            return false;
        }

        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        ~MSWordSession()
        {
            dispose(false);
        }

        private void dispose(bool disposing)
        {
            // Checks to be sure the object hasn't already been disposed
            if (disposed)
                return;

            disposed = true;
        }

    }
}
