namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// What the hosting server offers a connector.
    /// </summary>
    public interface IServerApp
    {
        /// <summary>
        /// Folder where the connector may keep temporary files.
        /// </summary>
        string GetTemporaryFolder();

        /// <summary>
        /// The edition activated on the server for the given product code.
        /// </summary>
        Edition GetEdition(int productCode);
    }
}
