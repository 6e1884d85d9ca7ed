/*
 * One text to translate with its translation pairs and glossary, both lists starting empty rather
 * than null.
 */
using System.Collections.Generic;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public class SourceUnit
    {
        public string Text { get; set; }
        public List<TranslationPair> TranslationPairs { get; set; } = new List<TranslationPair>();
        public List<GlossaryItem> Glossary { get; set; } = new List<GlossaryItem>();
    }
}
