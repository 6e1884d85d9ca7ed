namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// The older TM hit's project info (in no part; written from its caller, 237's ServerStatisticsController, which attaches to
    /// each hit of the server's batch lookup the project TM it came from). Server state only: not in the hit's serialised form.
    /// </summary>
    public partial class TMHit
    {
        /// <summary>The project TM the hit was found in; null unless the caller set it.</summary>
        public TMProjectInfo ProjectInfo;
    }
}
