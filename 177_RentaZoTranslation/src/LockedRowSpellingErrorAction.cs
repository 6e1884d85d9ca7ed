namespace RentaZo.Translation
{
    /// <summary>
    /// What the spelling check does when it finds an error in a locked row.
    /// </summary>
    public enum LockedRowSpellingErrorAction
    {
        /// <summary>
        /// Confirm the segment if it has a spelling error
        /// </summary>
        Confirm,

        /// <summary>
        /// Do not check again this segment
        /// </summary>
        Skip,

        /// <summary>
        /// It combines the unlock and modify actions. It can be used to continuously correct all locked segments with spelling errors.
        /// </summary>
        UnlockAndModify,
    }
}
