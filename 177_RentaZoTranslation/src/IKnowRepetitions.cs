namespace RentaZo.Translation
{
    /// <summary>
    /// Repetition lookup by document and row guid, which stays stable under filtering, sorting and
    /// splits.
    /// </summary>
    public interface IKnowRepetitions
    {
        /// <summary>
        /// Detect only identical segments.
        /// </summary>
        bool IsRepetition(System.Guid documentGuid, System.Guid rowGuid);
        /// <summary>
        /// Find out if there are a number of other identical segments in the current document.
        /// </summary>
        bool IsRepetition(System.Guid documentGuid, System.Guid rowGuid, out bool isFirstOccurence, out int numberOfOccurences);
    }
}
