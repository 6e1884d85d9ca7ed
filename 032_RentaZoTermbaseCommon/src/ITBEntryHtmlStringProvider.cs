/*
 * Supplies the fixed captions for an HTML rendering of a TB entry as read-only strings: link
 * texts, id and date labels, metadata field names, grammar values, and yes and no.
 */
namespace RentaZo.Termbase.Common
{
    public interface ITBEntryHtmlStringProvider
    {
        /// <summary>
        /// None of the getters takes an argument, so any choice of display language is made by the
        /// implementing object.
        /// </summary>
        string LinkTextEdit { get; }
        string LinkTextImage { get; }
        string LinkTextTopics { get; }
        string LinkTextAddTopic { get; }
        string EntryId { get; }
        string Modified { get; }
        string Created { get; }
        string By { get; }
        string DiscussionsHeader { get; }
        string MetaProject { get; }
        string MetaClient { get; }
        string MetaDomain { get; }
        string MetaSubject { get; }
        string MetaNote { get; }
        string MetaDefinition { get; }
        string MetaExample { get; }
        string MetaGrammarPartOfSpeech { get; }
        string MetaValueNoun { get; }
        string MetaValueAdjective { get; }
        string MetaValueAdverb { get; }
        string MetaValueVerb { get; }
        string MetaValueOther { get; }
        string MetaGrammarGender { get; }
        string MetaValueMasculine { get; }
        string MetaValueFeminine { get; }
        string MetaValueNeuter { get; }
        string MetaGrammarNumber { get; }
        string MetaValueSingular { get; }
        string MetaValuePlural { get; }
        string MetaValueYes { get; }
        string MetaValueNo { get; }

    }
}
