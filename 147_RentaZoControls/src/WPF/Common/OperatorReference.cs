/*
 * Links an operator to a lookup key, the contexts it is offered in, and the property type it
 * applies to. CreateKeyword turns the key into a Keyword, and ReferenceCollection later matches
 * search words against that Keyword.
 */
using System;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class OperatorReference : IReference
    {
        public Operator Operator;

        /// <summary>
        /// Uses the operator's own ID as the key and leaves Type null.
        /// </summary>
        public OperatorReference(Operator p1, ReferenceContext p2)
        {
            Operator = p1;
            Context = p2;
            Key = p1.ID;
        }
        

        /// <summary>
        /// The key is the ID that was used to look up the operator, so it can differ from op.ID.
        /// </summary>
        public OperatorReference(Operator op, ReferenceContext context, Type type, string operatorKey)
        {
            Type = type;
            Context = context;
            Key = operatorKey;
            Operator = op;
        }

        public string Key
        {
            get;
            set;
        }

        public Keyword Keyword
        {
            get;
            set;
        }

        public ReferenceContext Context
        {
            get;
            set;
        }

        public Type Type
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces any earlier Keyword. The text lookups in ReferenceCollection dereference
        /// Keyword, so this must run before them.
        /// </summary>
        public Keyword CreateKeyword()
        {
            Keyword = new Keyword(Key, this, KeywordTypeEnum.Operator);
            return Keyword;
        }
    }

}
