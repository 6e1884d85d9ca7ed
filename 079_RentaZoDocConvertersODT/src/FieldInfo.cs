/*
 * Records a field name together with the distinct attribute strings gathered for it, kept in the
 * order they were first added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.ODT
{
    [Serializable()]
    internal class FieldInfo
    {
        internal string FieldName { get; private set; }
        internal List<string> Attributes { get; private set; }

        public FieldInfo(string fieldName)
        {
            this.FieldName = fieldName;
            this.Attributes = new List<string>();
        }

        public void AddAttribute(string att)
        {
            // The Contains check keeps Attributes free of duplicates, so adding the same string
            // twice leaves one entry.
            if (!this.Attributes.Contains(att))
            {
                this.Attributes.Add(att);
            }
        }
    }
}
