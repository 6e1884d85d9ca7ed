/*
 * Stores named qualifiers, each an action over a PropertyExpression, in a string-keyed dictionary
 * and hands out references to them. A reference is built by looking a qualifier up by ID, takes
 * that ID as its key unless another key is given, and can create a Qualifier-type keyword that it
 * also keeps.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class QualifierCollection : ILanguageElementCollection
    {
        private Dictionary<string, Qualifier> qualifierDictionary;
        public QualifierCollection()
        {
            qualifierDictionary = new Dictionary<string, Qualifier>();
        }

        public Qualifier GetQualifier(string key)
        {
            // Throws KeyNotFoundException when no qualifier is registered under the key.
            return qualifierDictionary[key];
        }
        public void AddQualifier(Qualifier q)
        {
            // A second qualifier with an ID already present throws ArgumentException.
            qualifierDictionary.Add(q.ID, q);
        }

        public void AddCommonItems()
        {
        }

        public QualifierReference GetNewQualifierReference(string id, string key = null)
        {
            // An unknown id fails in the lookup, before any reference exists.
            return new QualifierReference(GetQualifier(id),key);
        }
    }

    public class Qualifier
    {
        public Action<PropertyExpression> ApplyQualifier;
        public string ID { get; set; }
        public Qualifier(string id,Action<PropertyExpression> applyQualifier)
        {
            this.ApplyQualifier = applyQualifier;
            this.ID = id;
        }

    }

    public class QualifierReference : IReference
    {
        public Qualifier Qualifier { get; set; }
        public QualifierReference(Qualifier q, string key)
        {
            // With a null key, a qualifier with ID "bold" yields a reference keyed "bold".
            if (key == null)
            {
                this.Key = q.ID;
            }
            else
            {
                this.Key = key;
            }
            this.Qualifier = q;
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

        public Keyword CreateKeyword()
        {
            // Each call builds a new Keyword and replaces the one stored earlier.
            Keyword = new Keyword(Key, this, KeywordTypeEnum.Qualifier);
            return Keyword;
        }
    }
}
