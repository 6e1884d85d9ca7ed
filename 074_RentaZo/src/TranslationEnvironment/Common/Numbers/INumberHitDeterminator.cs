/*
 * Declares a test of whether a match, given as an integer pair in a tag-free range, is a number
 * hit.
 */
using System;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberHitDeterminator
    {
        bool IsNumberHit(
            NoTagRange ntr,
            ValueTuple<int, int> match,
            NumberHit.NumberType type);
    }
}
