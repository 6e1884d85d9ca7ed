using System.Collections.Generic;

namespace RentaZo.Security.Oidc.Dal.Contracts
{
    /// <summary>
    /// A template for an identity provider's settings: the Pattern holds {Parameter} placeholders that
    /// the descriptors in Parameters (keyed by parameter name) describe.
    /// </summary>
    public class IdProviderSettingsTemplate
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public Dictionary<string, ParameterDescriptor> Parameters { get; set; }

        public string Pattern { get; set; }
    }

    /// <summary>
    /// The kind of value a template parameter takes, stored as its number in the templates' JSON:
    /// the seeds use 0 (a text) and 4 (a JSON array of texts, e.g. the scopes).
    /// </summary>
    public enum ParameterType
    {
        String = 0,
        StringArray = 4
    }

    public class ParameterDescriptor
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string ToolTip { get; set; }

        public ParameterType Type { get; set; }

        public string DefaultValue { get; set; }
    }
}
