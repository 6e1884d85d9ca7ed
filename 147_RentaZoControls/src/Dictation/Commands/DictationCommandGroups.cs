namespace RentaZo.Controls.Dictation.Commands
{
    /// <summary>
    /// Represents the groups of dictation commands.
    /// </summary>
    public enum DictationCommandGroups
    {
        /// <summary>
        /// Commands are grouped by where they apply.
        /// </summary>
        General,
        Concordance,
        TranslationEditor
    }
}
