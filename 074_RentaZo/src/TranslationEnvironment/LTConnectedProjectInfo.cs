namespace RentaZo.TranslationEnvironment
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Common.LanguageTerminal.Data;
    
    
    /// <summary>
    /// Connected-project settings saved as XML; elements this class does not know are kept rather
    /// than rejected.
    /// </summary>
    public class LTConnectedProjectInfo {
        /// <summary>
        /// XmlSerializer puts every unmatched element here so it is written back out on save
        /// instead of lost.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// DeliverySettings starts non-null, so callers can read it without a null check before
        /// anything is loaded.
        /// </summary>
        public LTConnectedProjectInfo() {
            DeliverySettings = new LTDeliverySettings();
            ProjectId = Guid.Empty;
        }

        public LTProjectActivities Activity { get; set; }

        public bool AutomaticallyRunStatisticsAfterImport { get; set; }

        public LTClient Client { get; set; }

        public string ClientProjectId { get; set; }

        public LTDeliverySettings DeliverySettings { get; set; }

        public LTFlatFee FlatFee { get; set; }

        public bool IsFrozen { get; set; }

        public Guid LanguagePairId { get; set; }

        public DateTime LastSyncTime { get; set; }

        public bool LastSyncSucceeded { get; set; }

        public LTPricingStrategy PricingStrategy { get; set; }

        public Guid ProjectId { get; set; }

        public string ProjectName { get; set; }

        public LTQuote Quote { get; set; }

        /// <summary>
        /// Excluded from XML; the enum is read and written through StatusString instead.
        /// </summary>
        [XmlIgnore()]
        public LTProjectStatus Status { get; set; }
        [XmlElement("Status")]
        public string StatusString {
            get {
                return this.Status.ToString();
            }
            set {
                LTProjectStatus result;
                // An unknown or missing status string falls back to the enum default instead of
                // failing the whole load.
                if (Enum.TryParse(value, out result)) {
                    Status = result;
                } else {
                    Status = default(LTProjectStatus);
                }
            }
        }

        public LTSubject Subject { get; set; }
    }
}
