/*
 * Pairs a term extract with a starred flag. Both are plain fields behind get/set properties with
 * no checks, and the class is marked serializable.
 */
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBTermExtractWithDbProps
    {
        // Props
        private TBTermExtract termExtract;
        private bool isStarred;

        // Constructors
      
        public TBTermExtractWithDbProps(TBTermExtract termExt, bool isStarred)
        {
            this.termExtract = termExt;
            // The setter stores the value directly, so this is the same as assigning the field.
            this.IsStarred = isStarred;
        }

        // Metaprops

        public TBTermExtract TermExtract
        {
            get { return this.termExtract; }
            set { this.termExtract = value; }
        }

        public bool IsStarred
        {
            get => this.isStarred;
            set => this.isStarred = value;
        }
    }
}
