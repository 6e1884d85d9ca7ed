/*
 * Describes one meta definition whose identity is its text form "Name:ValueType:values", with the
 * values sorted and comma-joined. Equality, hashing and ordering all compare that text.
 * Definitions that list the same values in a different order are therefore equal, and a null
 * Values list equals an empty one; for example, values b, a give "...:a,b".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.MultiTerm
{
    /// <summary>
    /// stores a meta definition in meta defined on entry level or in language section
    /// </summary>
    public class MTMetaDef : IComparable<MTMetaDef>, IEquatable<MTMetaDef>
    {
        public string Name { get; set; }
        public MTMetaValueType ValueType { get; set; }
        public List<string> Values { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}", Name, ValueType,
                Values == null
                ? "" : String.Join(",", Values.OrderBy(val => val).ToArray()));
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            MTMetaDef other = obj as MTMetaDef;
            return other != null && Equals(other);
        }

        public int CompareTo(MTMetaDef other)
        {
            return ToString().CompareTo(other.ToString());
        }

        public bool Equals(MTMetaDef other)
        {
            return CompareTo(other) == 0;
        }
    }
}
