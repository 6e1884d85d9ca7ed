namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// One suggestion an IAutoCompleteSource returns for the text at the caret.
    /// </summary>
    public class AutoCompleteItem
    {
    }
}
