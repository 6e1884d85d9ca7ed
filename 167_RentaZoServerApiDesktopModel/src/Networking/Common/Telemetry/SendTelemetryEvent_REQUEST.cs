using System.Collections.Generic;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Telemetry
{
    /// <summary>
    /// The purpose of this class instance is to convey parameter values that are validated again after being sent via network (even if
    /// validated before). 
    /// <para>Note that these are in camelCase for backward compatibility with rentaZo desktop.</para>
    /// </summary>
    public record SendTelemetryEvent_REQUEST(string name, Dictionary<string, string> parameters)
    {
        /// <summary>
        /// Without arguments the record starts with a null name and a null dictionary; readers must
        /// handle both before looking up parameters.
        /// </summary>
        public SendTelemetryEvent_REQUEST() : this(null, null)
        {
        }

        /// <summary>
        /// Event name
        /// </summary>
        public string name { get; init; } = name;

        /// <summary>
        /// Parameters
        /// </summary>
        public Dictionary<string, string> parameters { get; init; } = parameters;
    }
}
