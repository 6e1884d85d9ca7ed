using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RentaZo.Controls.PreviewFramework.ExternalPreview.Entities;
using Newtonsoft.Json;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
#pragma warning disable IDE1006 // Naming styles

    /// <summary>
    /// A connected preview tool changes its content level and the properties it needs ("change-runtime-settings-request").
    /// Held by no part; written from its callers (PreviewPipe reads it off the pipe, PreviewPipeManager hands it to the
    /// manager), checked as RequestParameters.cs's registration request checks the same fields.
    /// </summary>
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class ChangeRuntimeSettingsRequestParameters : IInputParameter
    {
        [JsonProperty(Required = Required.Always)]
        public Guid PreviewToolId;

        [JsonProperty(Required = Required.Always)]
        public ContentComplexityLevel ContentComplexity;

        [JsonProperty(Required = Required.Always)]
        public string[] RequiredProperties;

        public bool IsValid(out string validationError)
        {
            if (PreviewToolId == System.Guid.Empty)
            {
                validationError = "The id of the preview tool cannot be empty guid.";
                return false;
            }

            foreach (string requiredProperty in RequiredProperties)
            {
                if (!PropertyNames.SupportedProperties.Contains(requiredProperty))
                {
                    validationError = $"The property {requiredProperty} is not supported.";
                    return false;
                }
            }

            validationError = null;
            return true;
        }
    }

#pragma warning restore IDE1006 // Naming styles
}
