/*
 * Delegate type for a callback that takes one Document and returns nothing.
 */
using RentaZo.ApplicationFramework;

namespace RentaZo.Project
{
    public delegate void SaveDocumentDelegate(Document doc);
}
