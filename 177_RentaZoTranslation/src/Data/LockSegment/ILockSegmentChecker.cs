/*
 * Argument-free check passed as an option to the split, join, readonly and lock calls on
 * IDocumentAccessor.
 */
namespace RentaZo.Translation.Data.LockSegment
{
    public interface ILockSegmentChecker
    {
        bool CanLockSegment();
    }
}
