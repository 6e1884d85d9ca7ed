/*
 * Supplies IEnvironment with a user-interface language string set at construction and only
 * readable afterward.
 */
using RentaZo.GCInterfaces;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    public class GCEnvironment : IEnvironment
    {
        private string uiLang;
        public GCEnvironment(string lang)
        {
            uiLang = lang;
        }

        public string UILang
        {
            get { return uiLang; }
        }
    }
}
