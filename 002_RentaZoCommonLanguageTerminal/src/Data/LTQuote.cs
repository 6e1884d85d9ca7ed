/*
 * A quote broken down by document, with totals, currency, activity and either a flat fee or a
 * pricing strategy summary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTQuote
    {
        /// <summary>
        /// Per-document count, weighted count and price. This type is distinct from
        /// LTDocumentInfo.LTDocument.
        /// </summary>
        public class LTDocument
        {
            public string Name;
            public long Count;
            public Guid Id;
            public decimal Price;
            public decimal WeightedCount;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;
        }

        /// <summary>
        /// Summarises the strategy used for the quote by id, description, price and unit.
        /// </summary>
        public class LTPricingStrategySummary
        {
            public string Description;
            public LTPrice Price;
            public Guid PricingStrategyId;
            public LTPricingStrategy.Units Unit;

            [XmlAnyElement]
            public XmlElement[] __forwardCompatibleElements;
        }

        public LTProjectActivities Activity { get; set; }
        public string Currency { get; set; }
        public List<LTDocument> Documents { get; set; }
        public LTFlatFee FlatFee { get; set; }
        public LTPricingStrategySummary PricingStrategySummary { get; set; }
        /// <summary>
        /// The raw total is a long, while the weighted total is decimal, matching the per-document
        /// fields.
        /// </summary>
        public long TotalCount { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal TotalWeightedCount { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
