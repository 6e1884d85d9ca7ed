using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// General (non-secret) plug-in settings; the subscription key is kept apart in OptionsSecure.
    /// </summary>
    public class OptionsGeneral
    {
        /// <summary>
        /// Category ID as defined by MS Translator Text API.
        /// </summary>
        public string CategoryID;

        /// <summary>
        /// If Microsoft tags our XML extensions, but we return text with our extensions then we would show these tags to the end user.
        /// Therefore we need to make sure we return those to MS when we get tags. These options help us do so.
        /// </summary>
        private Options.FormattingAndTagUsageOption formattingAndTagUsage;

        private Options.RequestFormattingOptions requestformatting;
        public Options.FormattingAndTagUsageOption FormattingAndTagUsage
        {
            get => formattingAndTagUsage;
            set => formattingAndTagUsage = value;
        }
        public Options.RequestFormattingOptions RequestFormatting
        {
            get => requestformatting;
            set => requestformatting = value;
        }

        /// <summary>
        /// Two-letter codes in the workbench's form; migration from the old file can set this to
        /// null.
        /// </summary>
        public List<string> Languages = new List<string>();
        public bool UseNeuralMT;
        public string ExclusionRegex;
        /// <summary>
        /// Nullable so that having no limit set differs from a limit of zero.
        /// </summary>
        public int? TagLimit;

        public string Location;

        /// <summary>
        /// Used for a specific custom endpoint
        /// </summary>
        public string CustomEndpoint;
    }
}
