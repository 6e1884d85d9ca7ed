using RentaZo.Translation.Data.EditSource;
using RentaZo.Translation.Data.LockSegment;

namespace RentaZo.Translation.Data
{
    /// <summary>
    /// One checker for both questions the document's editing members ask: may the source be edited, may segments be locked.
    /// </summary>
    public interface IDocumentChangeChecker : IEditSourceChecker, ILockSegmentChecker
    {
    }
}
