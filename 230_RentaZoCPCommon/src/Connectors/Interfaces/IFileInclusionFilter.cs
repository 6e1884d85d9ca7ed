namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// The connection's content rules, supplied by the server with each request.
    /// </summary>
    public interface IFileInclusionFilter
    {
        FilterResult RunFilter(string path);
        InclusionStatus GetInclusionInfo(string path);
    }
}
