namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// A content request: the connection's settings and its inclusion rules.
    /// </summary>
    public class ContentAccessInfo
    {
        public ConnectionParam[] ConnectionParams { get; set; }
        public IFileInclusionFilter FileInclusionFilter { get; set; }
    }
}
