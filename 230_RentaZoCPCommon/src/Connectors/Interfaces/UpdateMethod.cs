namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// How a connector tells that content changed.
    /// </summary>
    public enum UpdateMethod
    {
        /// <summary>
        /// By the version string of each content object.
        /// </summary>
        Version
    }
}
