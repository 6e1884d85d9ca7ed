/*
 * Three-character value used as a dictionary key. Equality and hashing compare C0, C1 and C2 in
 * order, so "abc" and "cba" differ. ToString rebuilds the 3-character string.
 */
using System;

namespace RentaZo.NGTB.Indexing
{
    public readonly struct Trigram : IEquatable<Trigram>
    {
        public readonly char C0, C1, C2;

        public Trigram(char c0, char c1, char c2)
        {
            C0 = c0; C1 = c1; C2 = c2;
        }

        /// <summary>
        /// The span must hold at least three characters, and any characters after the third are
        /// ignored.
        /// </summary>
        public Trigram(ReadOnlySpan<char> span)
        {
            C0 = span[0]; C1 = span[1]; C2 = span[2];
        }

        public bool Equals(Trigram other) => C0 == other.C0 && C1 == other.C1 && C2 == other.C2;

        public override bool Equals(object? obj) => obj is Trigram o && Equals(o);

        public override int GetHashCode() => HashCode.Combine(C0, C1, C2);

        public override string ToString() => new string(new[] { C0, C1, C2 });
    }
}
