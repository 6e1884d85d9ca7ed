/*
 * Keeps AlignmentDocInfo objects in the untyped list of a CollectionBase, adding members that cast
 * to and from that type and a lookup by the Name property. The name indexer and Contains(string)
 * both scan the list in order and compare Name with ==, so a miss costs a full pass. Type rules
 * are enforced in the CollectionBase hooks, which run on every insert, remove and replace.
 */
using System;
using System.Xml.Serialization;

using RentaZo.Common;
using RentaZo.Common.Data;

namespace RentaZo.Project
{
    public class AlignmentInfoCollection : System.Collections.CollectionBase
    {
        public AlignmentDocInfo this[int index] 
        { 
            get { return (AlignmentDocInfo)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// Returns the first element whose Name matches, or null when none does; Add does not
        /// reject duplicate names, so later entries with the same name cannot be reached through
        /// this indexer.
        /// </summary>
        public AlignmentDocInfo this[string name]
        {
            get
            {
                foreach (AlignmentDocInfo adi in this.List)
                {
                    if (adi.Name == name) 
                        return adi;
                }
                return null;
            }
        }


        public int Add(AlignmentDocInfo value)
        {
            return this.List.Add(value);
        }

        public int IndexOf(AlignmentDocInfo value)
        {
            return this.List.IndexOf(value);
        }

        public void Insert(int index, AlignmentDocInfo value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(AlignmentDocInfo value)
        {
            this.List.Remove(value);
        }

        public bool Contains(string value)
        {
            foreach (AlignmentDocInfo adi in this.List)
            {
                if (adi.Name == value)
                    return true;
            }
            return false;
        }

        public bool Contains(AlignmentDocInfo value)
        {
            return this.List.Contains(value);
        }

        /// <summary>
        /// Each hook compares the exact runtime type, so objects of classes derived from
        /// AlignmentDocInfo are rejected too, with an ArgumentException.
        /// </summary>
        protected override void OnInsert(int index, Object value) 
        {
            if (value.GetType() != typeof(AlignmentDocInfo))
            {
                throw new ArgumentException("value must be of type AlignmentDocInfo.", "value");
            }
        }

        protected override void OnRemove(int index, Object value)
        {
            if (value.GetType() != typeof(AlignmentDocInfo))
            {
                throw new ArgumentException("value must be of type AlignmentDocInfo.", "value");
            }
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (newValue.GetType() != typeof(AlignmentDocInfo))
            {
                throw new ArgumentException("value must be of type AlignmentDocInfo.", "newValue");
            }
        }

        /// <summary>
        /// CollectionBase calls OnValidate before its insert, remove and set hooks, so a wrong type
        /// is refused before the list changes.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (value.GetType() != typeof(AlignmentDocInfo))
            {
                throw new ArgumentException("value must be of type AlignmentDocInfo.", "value");
            }
        }        
    }
}
