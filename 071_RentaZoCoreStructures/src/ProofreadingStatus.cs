namespace RentaZo.CoreStructures
{
    /// <summary>
    /// The confirmation status (a row's translation state) that counts as proofreading: 120's ProjectDocument compares a
    /// project's StatusForConfirm with it.
    /// </summary>
    public enum ProofreadingStatus : ushort
    {
        Proofread = TranslationStates.Proofread
    }
}
