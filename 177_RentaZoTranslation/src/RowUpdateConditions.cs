/*
 * Combinable conditions; each value is a distinct bit, so SourceMustMatch | MustNotBeLocked equals
 * 5.
 */
using System;

namespace RentaZo.Translation
{
    [Flags]
    public enum RowUpdateConditions
    {
        SourceMustMatch = 1,
        TagFormattingMustBeCorrect = 2,
        MustNotBeLocked = 4,
        MustNotHaveChanged = 8
    }
}
