namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.QuavaFen
{
    /// <summary>
    /// AIQE provider names, as they need to be referred to from the server.
    /// </summary>
    public static class QuavaFenModels
    {
        /// <summary>
        /// These values are sent to the server as they are, so changing them breaks the provider
        /// mapping.
        /// </summary>
        public const string FenneVia = "FenneVia";
        public const string Taus = "TAUS";
        public const string OpenAI = "OpenAI";
        public const string Claude = "Claude";
    }
}
