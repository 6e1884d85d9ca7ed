/*
 * Declares the shared contract for a layer's editable text: callers split it into paragraphs, edit
 * paragraph strings, then reassemble or replace the full text.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.PSD
{
    public interface ITextEntry
    {
        Layer OwnerLayer { get; set; }
        void AssembleTextFromParagraphs();
        void SetFullText(String t);
        void SaveParagraphText(string s, int i);
        List<string> GetParagraphTexts();
        List<string> SplitTextByParagraphs();
    }
}
