/*
 * A pricing strategy: a unit price per character or word for one activity, with client, language
 * pair, currency, analysis settings and weights. It is cached as a list in the pricing strategies
 * preferences file, where lookups go by Id. XML serialization writes the nested enums by member
 * name, so renaming a member changes the stored text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTPricingStrategy
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public enum Activities
        {
            Any,
            Review,
            Review1,
            Review2,
            Translation,
            TranslationAndReview
        }

        public enum Units
        {
            Character,
            Word
        }

        public LTPricingStrategy() { }

        public Activities Activity { get; set; }
        public LTAnalysisSettings AnalysisSettings { get; set; }
        public LTClient Client { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public Guid Id { get; set; }
        public LTLanguagePair LanguagePair { get; set; }
        public Units Unit { get; set; }
        public double UnitPrice { get; set; }
        public List<LTAnalysisWeight> Weights { get; set; }
    }
}
