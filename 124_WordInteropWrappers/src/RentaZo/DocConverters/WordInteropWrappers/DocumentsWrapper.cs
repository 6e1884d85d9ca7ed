using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.DocConverters.WordInteropWrappers;

/// <summary>
/// The documents currently open in the word processor.
/// </summary>
public class DocumentsWrapper
{
    private readonly Word.Documents documents;

    public DocumentsWrapper(Word.Documents documents)
    {
        this.documents = documents;
    }
}
