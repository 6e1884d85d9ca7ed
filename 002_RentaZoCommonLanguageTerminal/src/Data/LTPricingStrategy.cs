/*
 * Describes how work is priced: a per-unit price in a currency for an activity, optionally
 * restricted to a client and language pair, with analysis settings and weights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTPricingStrategy
    {
        /// <summary>
        /// With implicit values, a strategy that lacks an activity defaults to Any, which is 0.
        /// </summary>
        public enum Activities
        {
            Any,
            Review,
            Review1,
            Review2,
            Translation,
            TranslationAndReview
        }

        /// <summary>
        /// An unset unit defaults to Character.
        /// </summary>
        public enum Units
        {
            Character,
            Word
        }

        public LTPricingStrategy()
        {
        }

        public Activities Activity { get; set; }
        public LTAnalysisSettings AnalysisSettings { get; set; }
        public LTClient Client { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public Guid Id { get; set; }
        public LTLanguagePair LanguagePair { get; set; }
        public Units Unit { get; set; }
        public decimal UnitPrice { get; set; }
        public List<LTAnalysisWeight> Weights { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Returns null for null or empty input instead of throwing. Any other text is parsed with
        /// a new XmlSerializer on each call, which throws InvalidOperationException if the XML does
        /// not match this type.
        /// </summary>
        public static LTPricingStrategy FromXmlString(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                return null;
            }

            var xmlSerializer = new XmlSerializer(typeof(LTPricingStrategy));
            using (var stringReader = new StringReader(xmlString))
            {
                var pricingStrategy = (LTPricingStrategy)xmlSerializer.Deserialize(stringReader);

                return pricingStrategy;
            }
        }
    }
}
