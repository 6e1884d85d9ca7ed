/*
 * Data shapes that describe a project to create and a subject reference.
 * ProjectServiceWrapper.CreateProject maps LTProjectCreateInfo into the server's create request.
 */
using System;
using RentaZo.Common.LanguageTerminal.Proxies.ProjectServiceV3;
using System.Xml.Serialization;
using System.Xml;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTProjectCreateInfo
    {
        public LTProjectActivities Activity { get; set; }
        public Boolean AutomaticallyRunStatisticsAfterImport { get; set; }
        public LTClient Client { get; set; }
        public String ClientName { get; set; }
        public String ClientProjectId { get; set; }
        /// <summary>
        /// Null means no deadline: CreateProject then sends a default DateTime with
        /// deadlineSpecified false.
        /// </summary>
        public DateTime? Deadline { get; set; }
        public LTFlatFee FlatFee { get; set; }
        public LTLanguagePair LanguagePair { get; set; }
        public String Name { get; set; }
        public LTPricingStrategy PricingStrategy { get; set; }
        public LTSubject Subject { get; set; }
        public String SubjectValue { get; set; }
    }

    public class LTSubject
    {
        /// <summary>
        /// XmlSerializer puts any XML elements it cannot map to Id or Value here, and writes them
        /// back on serialization.
        /// </summary>
        [ XmlAnyElement ] public XmlElement[] __forwardCompatibleElements;

        public LTSubject()
        {
        }

        public LTSubject( Guid id, string value )
        {
            this.Id = id;
            this.Value = value;
        }

        public Guid Id { get; set; }

        public string Value { get; set; }
    }
}
