namespace RentaZo.PelteTor
{
    /// <summary>
    /// Holds a source and target language code.
    /// </summary>
    public class LanguagePair
    {
        public string Source;
        public string Target;

        /// <summary>
        /// Creates LanguagePair object with source and target langcodes.
        /// </summary>
        /// <param name="Source">Source language code</param>
        /// <param name="Target">Target language code</param>
        public LanguagePair(string Source, string Target)
        {
            // Stores the codes exactly as passed; null or empty values are neither checked nor
            // normalized here.
            this.Source = Source;
            this.Target = Target;
        }   
    }
}
