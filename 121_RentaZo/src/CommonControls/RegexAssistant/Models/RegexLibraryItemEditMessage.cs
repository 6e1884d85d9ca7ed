namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexLibraryItemEditMessage
    {
        public string OldName { get; private set; }
        public string NewName { get; private set; }

        public RegexLibraryItemEditMessage(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }
    }
}
