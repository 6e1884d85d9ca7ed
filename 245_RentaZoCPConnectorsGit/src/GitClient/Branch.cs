namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary>
    /// Describes a branch of a local repository.
    /// </summary>
    internal class Branch
    {
        public string FriendlyName { get; set; }
        public string CanonicalName { get; set; }
        public string RemoteName { get; set; }
        public string UpstreamBranchCanonicalName { get; set; }
        public bool IsCurrentRepositoryHead { get; set; }
        public bool IsRemote { get; set; }
        public bool IsTracking { get; set; }
    }
}
