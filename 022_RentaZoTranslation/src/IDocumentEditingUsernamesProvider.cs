namespace RentaZo.Translation
{
    /// <summary>
    /// Gives the user names that edited a document (the row filter offers them); implemented by DocumentAccessor.
    /// </summary>
    public interface IDocumentEditingUsernamesProvider
    {
    }
}
