/*
 * Carries what is needed to open a document: its file path and environment.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Legacy;

namespace RentaZo.ApplicationFramework
{
    public interface IDocumentOpenParam
    {
        string FilePath { get; }
        IDocumentEnvironment DocumentEnvironment { get; }
    }
}
