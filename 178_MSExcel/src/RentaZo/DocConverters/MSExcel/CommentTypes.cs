/*
 * Enumerates three comment modes, named No, Simple and Advanced.
 */
namespace RentaZo.DocConverters.MSExcel
{
    public enum CommentTypes { No, Simple, Advanced };
}
