using RentaZo.CoreStructures;
using System.Resources;

namespace RentaZo.QA
{
    /// <summary>
    /// Texts of QA problems by provider and code, from the resources keyed "Provider.Code.Kind"; a text with
    /// {0}.. placeholders takes the problem's arguments. A code without a text gives an empty string.
    /// </summary>
    public static class LocalizationHelper
    {
        private static readonly ResourceManager texts = new ResourceManager(typeof(LocalizationHelper));

        public static string GetLocalizedProblemName(ErrorWarningProviderID providerId, int code) => get(providerId, code, "ProblemName", null);

        public static string GetLocalizedShortText(ErrorWarningProviderID providerId, int code, string[] args) => get(providerId, code, "ShortText", args);

        public static string GetLocalizedLongText(ErrorWarningProviderID providerId, int code, string[] args) => get(providerId, code, "LongText", args);

        // Problems recorded elsewhere (add-ins, imports) carry their own texts; those are used when there is none here.
        public static string GetLocalizedProblemName(SegmentCheckInfo sci) => orStored(GetLocalizedProblemName(sci.GeneratorId, sci.Code), sci.ProblemName_NotLocalized);

        public static string GetLocalizedShortText(SegmentCheckInfo sci) => orStored(GetLocalizedShortText(sci.GeneratorId, sci.Code, sci.TextLocalizedArgs), sci.ShortText_NotLocalized);

        public static string GetLocalizedLongText(SegmentCheckInfo sci) => orStored(GetLocalizedLongText(sci.GeneratorId, sci.Code, sci.TextLocalizedArgs), sci.LongText_NotLocalized);

        private static string orStored(string text, string stored) => text.Length == 0 ? stored : text;

        private static string get(ErrorWarningProviderID providerId, int code, string kind, string[] args)
        {
            string text = texts.GetString(providerId + "." + code + "." + kind);
            if (text == null)
                return "";
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
