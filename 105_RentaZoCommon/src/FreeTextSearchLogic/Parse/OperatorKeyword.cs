/*
 * Keyword subtype for operators that adds a function flag and an argument count and a maximum
 * argument count, both defaulting to 2. These three fields are folded into value equality and the
 * hash code on top of the base keyword's.
 */
using System;
using RentaZo.Common.FreeTextSearchLogic.Language;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    public class OperatorKeyword : Keyword
    {
        public bool IsFunction = false;
        public int ArgumentCount = 2;
        public int MaxArgumentCount = 2;

        /// <summary>
        /// True when the keyword's type is FilterOperator, as opposed to the other operator kinds.
        /// </summary>
        public bool IsFilterOperator
        {
            get
            {
                return this.KeywordType == Parse.KeywordType.FilterOperator;
            }
        }

        public OperatorKeyword(string resKey, LanguageElement langElement, ushort keywordType, KeywordContext keywordContext)
            : base(resKey, langElement, keywordType, keywordContext)
        {
        }

        public OperatorKeyword(string id, KeywordContext context, ushort keywordType, Translation[] translations)
            : base(id, context, keywordType, translations)
        {
        }

        public OperatorKeyword(string resKey, string id, KeywordContext context, ushort keywordType, int priority = 0) : base(resKey, id, context, keywordType, priority)
        {
        }

        protected bool Equals(OperatorKeyword other)
        {
            return base.Equals(other) && IsFunction.Equals(other.IsFunction) && ArgumentCount == other.ArgumentCount && MaxArgumentCount == other.MaxArgumentCount;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an OperatorKeyword never equals an instance
            // of a subclass, which keeps the comparison symmetric.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((OperatorKeyword) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-xor mixing wrap on overflow instead of throwing in a
            // checked build.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ IsFunction.GetHashCode();
                hashCode = (hashCode * 397) ^ ArgumentCount;
                hashCode = (hashCode * 397) ^ MaxArgumentCount;
                return hashCode;
            }
        }
    }
}
