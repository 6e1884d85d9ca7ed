/*
 * Decides whether two rows, or two segments, count as equal when versions are compared.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Versioning
{
    interface IRowDiffPolicy
    {
        bool IsIdentical(TranslationRow row1, TranslationRow row2);

        bool SegmentsEqual(Segment s1, Segment s2);
    }
}
