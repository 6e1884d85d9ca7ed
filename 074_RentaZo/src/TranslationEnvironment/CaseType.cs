namespace RentaZo.TranslationEnvironment
{
    /// <summary>
    /// Helps to identify what letter case a single text fragment seems to have.
    /// Not just strings are fragments, but numbers and markup tags too.
    /// </summary>
    public enum CaseType
    {
        /// <summary>
        /// Application ignores evaluation of anything that contains numbers or markup, because
        /// numbers and markup do not necessarily have to follow any rules of letter case. Also,
        /// if locale uses an alphabet that is not capital-small letter distinctive, like the Japanese
        /// one, this does not need to be applicable there.
        /// </summary>
        Other = 600,

        /// <summary>
        /// Everything is lower case. Considered "typical" for generic text fragments, on the other
        /// hand, typical for middle parts of a sentence if /AllFirstCapital/ is evaluated by the user.
        /// </summary>
        AllLower = 100,

        /// <summary>
        /// The first character is capital, every other character is lower case. Considered "typical"
        /// in some languages for sentence starters, even for some special nouns that are capitalized
        /// and which are put at the beginning of a sentence.
        /// </summary>
        FirstCapital = 200,

        /// <summary>
        /// Every word is capitalized. Used especially for UI entry names/titles.
        /// </summary>
        AllFirstCapital = 300,

        /// <summary>
        /// Every character is upper case.
        /// </summary>
        AllUpper = 400,

        /// <summary>
        /// Application ignores evaluation cases where the fragment is neither of AllLower,
        /// FirstCapital, AllFirstCapital or AllUpper.
        /// </summary>
        Mixed = 500
    }
}
