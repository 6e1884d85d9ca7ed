using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Common grammar and spelling checker interface.
    /// </summary>
    public interface ISpellingGrammarForQAProvider
    {
        /// <summary>
        /// Checks a text for grammatical errors.
        /// </summary>
        PlainTextGrammaticalError[] CheckGrammar(string text);

        /// <summary>
        /// Checks whether content is loaded in the checker.
        /// The reader thread may lock this function if it is called while scanning for Content.
        /// </summary>
        bool IsReadyForUsage { get; }

        /// <summary>
        /// Ensures that the content is loaded in the checker.
        /// Call this function if <see cref="IsReadyForUsage"/> returns false prior to lookups
        /// </summary>
        /// <returns> Returns false, if there are no active SGs</returns>
        /// potentially cause time blocking while the content gets loaded
        bool TryEnsureInitialized();

        /// <summary>
        /// Splits a segment into normalized words for the checker. Call TryEnsureInitialized first
        /// if IsReadyForUsage is false.
        /// </summary>
        AnalyzedSegment.Word[] NormalizeWords(Segment segment);


        /// <summary>
        /// Retrieves suggestions for a given word.
        /// </summary>
        /// <param name="word">The word to get suggestions for.</param>
        /// <param name="maxSuggestions">The maximum number of suggestions to retrieve.</param>
        List<string> GetSuggestions(string word, int maxSuggestions = 2147483647);

        /// <summary>
        /// Checks whether a word is correct according to the current spelling rules.
        /// </summary>
        bool IsWordCorrect(string word);
    }
}
