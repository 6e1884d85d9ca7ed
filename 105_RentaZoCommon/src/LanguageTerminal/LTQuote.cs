/*
 * A priced quote: count, weighted count and price totals in one currency, a per-document
 * breakdown, a flat fee and a summary of the pricing strategy used. Its nested LTDocument is a
 * separate type from LTDocumentInfo.LTDocument and holds counts and a price for each document. The
 * summary reuses LTPricingStrategy.Units for its unit.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTQuote
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTProjectActivities Activity { get; set; }

        public string Currency { get; set; }

        public List<LTDocument> Documents { get; set; }

        public LTFlatFee FlatFee { get; set; }

        public LTPricingStrategySummary PricingStrategySummary { get; set; }

        public long TotalCount { get; set; }

        public decimal TotalPrice { get; set; }

        public decimal TotalWeightedCount { get; set; }

        public class LTDocument
        {
            [XmlAnyElement]
            public System.Xml.XmlElement[] __forwardCompatibleElements;

            public string Name;
            public long Count;
            public Guid Id;
            public decimal Price;
            public decimal WeightedCount;
        }

        public class LTPricingStrategySummary
        {
            [XmlAnyElement]
            public System.Xml.XmlElement[] __forwardCompatibleElements;

            public string Description;
            public LTPrice Price;
            public Guid PricingStrategyId;
            public LTPricingStrategy.Units Unit;
        }
    }
}
