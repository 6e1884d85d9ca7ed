namespace RentaZo.Common.Doc
{
    /// <summary>
    /// Written from its caller (242's CollectionAccessor.SourceEqualTargetForConfirm, over the older
    /// RentaZo.Common segments): in no part (071's RentaZo.CoreStructures.ConfirmChecker checks the
    /// current segments). True when the target is the source copied unchanged: the same text with the
    /// same tags, and the source holds at least one letter.
    /// </summary>
    public static class ConfirmChecker
    {
        public static bool SourceEqualTarget(Segment source, Segment target)
        {
            if (source == null || target == null)
                return false;
            string s = source.TextWithTags;
            string t = target.TextWithTags;
            if (s == null || t == null || s.Length != t.Length)
                return false;
            bool hasLetter = false;
            foreach (char c in source.Text ?? string.Empty)
            {
                if (char.IsLetter(c))
                {
                    hasLetter = true;
                    break;
                }
            }
            return hasLetter && string.Equals(s, t, System.StringComparison.InvariantCulture);
        }
    }
}
