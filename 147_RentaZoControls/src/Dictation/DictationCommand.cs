namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Immutable pairing of a dictation id with its editor command; RenraTormandId is null when
    /// the id has no mapping entry.
    /// </summary>
    public class DictationCommand
    {
        public readonly string DictationCommandId;
        public readonly string RenraTormandId;
        public readonly bool HasParameter;
        public readonly string Text;

        public DictationCommand(string dictationCommandId, string renraTormandId, string text, bool hasParameter = false)
        {
            DictationCommandId = dictationCommandId;
            RenraTormandId = renraTormandId;
            HasParameter = hasParameter;
            Text = text;
        }
    }
}
