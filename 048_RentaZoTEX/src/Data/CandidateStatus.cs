namespace RentaZo.TEX.Data
{
    /// <summary>
    /// The state of an extracted candidate term (stored as one byte in the candidate data).
    /// Written from its callers (Candidate, TEXControl): no part of the first commit holds it.
    /// </summary>
    public enum CandidateStatus : byte
    {
        Candidate,
        Accepted,
        Dropped,
        Hidden,
        New
    }
}
