/*
 * Holds the settings and sync state of a project connected to a remote project service, in a form
 * the XmlSerializer reads and writes. Elements the serializer cannot match are kept in a catch-all
 * array, and the status enum is written and read as its name through a string property. The
 * constructor gives each instance its own delivery settings object and an empty project id. A
 * static method maps the service's project stage onto the local status.
 */
namespace RentaZo.TranslationEnvironment
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Common.LanguageTerminal.Data;
    
    
    public class LTConnectedProjectInfo {
        /// <summary>
        /// On load, XmlSerializer puts every element that matches no member into this array, and on
        /// save writes them back out, so elements this class does not know survive a round trip.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] __forwardCompatibleElements;

        public LTConnectedProjectInfo() {
            // Gives every new instance a delivery settings object, so code that reads
            // DeliverySettings before any is assigned does not meet null.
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
        /// Not serialized itself; StatusString writes it under the element name Status instead.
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
                // A null, empty or unrecognised name makes TryParse fail and sets the enum's zero
                // value, so a bad file loads without throwing.
                if (Enum.TryParse(value, out result)) {
                    Status = result;
                } else {
                    Status = default(LTProjectStatus);
                }
            }
        }

        public LTSubject Subject { get; set; }

        /// <summary>Where the connection was made; 120's LTProjectCreateHandler sets it for projects created from here.</summary>
        public LTConnectedProjectOrigin Origin { get; set; }

        /// <summary>
        /// The local status for the project service's stage, matched by name (the service's stages without a local
        /// counterpart, quoting, completed, accepted_and_billing and billed, give Unknown).
        /// </summary>
        public static LTProjectStatus GetStatusFromLT(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectStatus ltStatus)
        {
            switch (ltStatus)
            {
                case RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectStatus.not_started:
                    return LTProjectStatus.NotStarted;
                case RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectStatus.in_progress:
                    return LTProjectStatus.InProgress;
                case RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectStatus.delivered:
                    return LTProjectStatus.Delivered;
                case RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectStatus.closed:
                    return LTProjectStatus.Closed;
                default:
                    return LTProjectStatus.Unknown;
            }
        }
    }
}
