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
        New,
        // The newer names 120's status selector offers (saved as a byte, see Candidate): an approved candidate is an
        // accepted one, a rejected one is dropped; Unknown is a status of its own.
        Approved = Accepted,
        Rejected = Dropped,
        Unknown = New + 1
    }
}
