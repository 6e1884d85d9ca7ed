namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.CAL
{
    /// <summary>
    /// Input model of GetProjectCALLicense.
    /// </summary>
    /// <param name="localData">The license data is the form information.</param>
    /// <param name="projectGuid">Targeted project GUID.</param>
    public record GetProjectCALLicense_REQUEST(RentaZo.Activator.Common.StringAndCrc localData, System.Guid projectGuid)
    {
        /// <summary>
        /// Parameterless constructor for serializers; localData starts null and projectGuid starts
        /// as Guid.Empty until populated.
        /// </summary>
        public GetProjectCALLicense_REQUEST() : this(null, default) { }
    }
}
