namespace RentaZo.Controls.Dictation
{
    public static class DictationCommandNames
    {
        // These are stored in the preferences xml file (users can modify it) so be careful with changing them!
        public const string ConfirmActiveSegment = "ConfirmActiveSegment";
        public const string ConcordanceInsertSelected = "ConcordanceInsertSelected";
        public const string SelectPhrase = "SelectPhrase";
        public const string Undo = "Undo";
        public const string Redo = "Redo";
        public const string Concordance = "Concordance";
        public const string AddTerm = "AddTerm";
        public const string SelectAll = "SelectAll";

        /// <summary>
        /// This should be more precisely: source text to target if the target is empty.
        /// </summary>
        public const string CopySourceToTarget = "CopySourceToTarget";
        public const string GoToSegment = "GoToSegment";
        public const string GoToStart = "GoToStart";
        public const string GoToEnd = "GoToEnd";
        public const string FilterPhrase = "FilterPhrase";
        public const string ResetFilter = "ResetFilter";

        public const string InsertHit1 = "InsertHit1";
        public const string InsertHit2 = "InsertHit2";
        public const string InsertHit3 = "InsertHit3";
        public const string InsertHit4 = "InsertHit4";
        public const string InsertHit5 = "InsertHit5";
        public const string InsertHit6 = "InsertHit6";
        public const string InsertHit7 = "InsertHit7";
        public const string InsertHit8 = "InsertHit8";
        public const string InsertHit9 = "InsertHit9";

        /// <summary>
        /// Returns false for ids without a mapping entry, such as ConcordanceInsertSelected; only
        /// SelectPhrase and FilterPhrase return true.
        /// </summary>
        public static bool HasParameter(string dictationCommandId)
        {
            // A null id makes the dictionary lookup throw ArgumentNullException rather than return
            // false.
            return DictationCommandMapping.GetRenraTormand(dictationCommandId)?.HasParameter ?? false;
        }
    }
}
