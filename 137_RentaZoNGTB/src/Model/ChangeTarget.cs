/*
 * Nested sealed records describe what a change touches: a whole entry, a language, a term's text,
 * or a metadata value at entry, language or term level, the last four carrying old and new values.
 */
namespace RentaZo.NGTB.Model;

public abstract record ChangeTarget
{
    protected ChangeTarget() { }
    /// <summary>
    /// The nested records' generated copy constructors call this one during with-expressions; the
    /// base record holds no state, so it copies nothing.
    /// </summary>
    protected ChangeTarget(ChangeTarget original) { }

    public sealed record Entry : ChangeTarget;
    public sealed record Language(string Lang) : ChangeTarget;
    public sealed record Term(string Lang, TermId TermId, string OldText, string NewText) : ChangeTarget;
    
    public sealed record EntryMeta(string Name, MetaValue OldValue, MetaValue NewValue) : ChangeTarget;
    public sealed record LanguageMeta(string Lang, string Name, MetaValue OldValue, MetaValue NewValue) : ChangeTarget;
    public sealed record TermMeta(string Lang, TermId TermId, string Name, MetaValue OldValue, MetaValue NewValue) : ChangeTarget;
}
