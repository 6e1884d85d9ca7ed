namespace RentaZo.Server.Api.Desktop.Model.Muse.Common.Server
{
    /// <summary>
    /// Input model of BeginDataBaseImportFromZip.
    /// </summary>
    /// <param name="museGuid">Muse GUID.</param>
    /// <param name="uploadedFileGuid">Uploaded file GUID.</param>
    public record BeginDataBaseImportFromZip_REQUEST(System.Guid museGuid, System.Guid uploadedFileGuid)
    {
        /// <summary>
        /// Parameterless constructor for serializers; both GUIDs start as Guid.Empty until
        /// populated.
        /// </summary>
        public BeginDataBaseImportFromZip_REQUEST() : this(default, default) { }
    }


    /// <summary>
    /// Input model of BeginTrainMuse.
    /// </summary>
    /// <param name="museGuid">A Muse GUID.</param>
    /// <param name="retrainParams">The Retraining Params.</param>
    public record BeginTrainMuse_REQUEST(System.Guid museGuid, RentaZo.Muse.Common.Retrain.RetrainParams retrainParams)
    {
        /// <summary>
        /// Parameterless constructor for serializers; museGuid starts as Guid.Empty and
        /// retrainParams starts null until populated.
        /// </summary>
        public BeginTrainMuse_REQUEST() : this(default, null) { }
    }
}
