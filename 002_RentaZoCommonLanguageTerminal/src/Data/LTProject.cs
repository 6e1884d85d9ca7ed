/*
 * Request shapes for creating and updating a project. Neither type has a forward-compatibility
 * element store.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTProjectCreateInfo
    {
        public LTProjectActivities Activity { get; set; }
        public bool AutomaticallyRunStatisticsAfterImport { get; set; }
        public LTClient Client { get; set; }
        public string ClientName { get; set; }
        public string ClientProjectId { get; set; }
        /// <summary>
        /// Nullable here, whereas the update type uses a plain DateTime.
        /// </summary>
        public DateTime? Deadline { get; set; }
        public LTFlatFee FlatFee { get; set; }
        public LTLanguagePair LanguagePair { get; set; }
        public string Name { get; set; }
        public LTPricingStrategy PricingStrategy { get; set; }
        public LTSubject Subject { get; set; }
        public string SubjectValue { get; set; }
    }

    /// <summary>
    /// All members are non-nullable, so unset ids are Guid.Empty and an unset deadline is
    /// DateTime.MinValue.
    /// </summary>
    public class LTProjectUpdateInfo
    {
        public Guid ClientId { get; set; }
        public string ClientProjectId { get; set; }
        public DateTime Deadline { get; set; }
        public string Name { get; set; }
        public Guid SubjectId { get; set; }
    }
}
