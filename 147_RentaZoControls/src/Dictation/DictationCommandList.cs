/*
 * Groups one language code with its dictation commands, keyed by dictation id; the dictionary is
 * public and mutable.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.Dictation
{
    public class DictationCommandList
    {
        public readonly string LanguageCode;
        public Dictionary<string, DictationCommand> Commands = new Dictionary<string, DictationCommand>();
        public DictationCommandList(string langCode)
        {
            LanguageCode = langCode;
        }
    }
}
