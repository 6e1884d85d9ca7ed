using System;

namespace Bridarix.Utils
{
    /// <summary>
    /// Two strings, such as a text and its replacement.
    /// </summary>
    [Serializable]
    public class StringPair
    {
        public string S1;
        public string S2;

        public StringPair()
        {
        }

        public StringPair(string s1, string s2)
        {
            S1 = s1;
            S2 = s2;
        }
    }
}
