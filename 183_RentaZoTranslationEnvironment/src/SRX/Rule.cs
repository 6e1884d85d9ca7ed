using System;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// This is the Rule class used when loading and saving srx files. Use <see cref="RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRulesData"/> instead
    /// </summary>
    [Serializable]
    public class Rule
    {
        public Rule()
        {}

        public bool Break=false;
        public string BeforeBreak=string.Empty;
        public string AfterBreak=string.Empty;

        /// <summary>
        /// For example, before "a" and after "b" give "a#!#b"; Split reverses this.
        /// </summary>
        public static string Join(Rule r)
        {
            return r.BeforeBreak + "#!#" + r.AfterBreak;
        }

        public static Rule Split(string s)
        {
            int i = 0;
            Rule ret = new Rule();
            // i ends up on the '!' of the first "#!#"; zero means no separator was found, and an
            // empty rule is returned.
            for (int k = 2; k < s.Length; k++)
            {
                if (s[k] == '#' && s[k - 1] == '!' && s[k - 2] == '#')
                {
                    i = k - 1;
                    break;
                }
            }
            if (i == 0) // Split string not found, return:
                return ret;

            int fromBackwards1 = 0; int fromBackwards2 = 0;
           
            // The parentheses that wrap the separator are dropped, so "(a)(#!#)(b)" gives "(a)"
            // and "(b)".
            if (i - 2 >= 0 && s[i - 2] == '(') 
                fromBackwards1 = 1;
            if (i + 2 < s.Length && s[i + 2] == ')') 
                fromBackwards2 = 1;

            ret.BeforeBreak = s.Substring(0, i - 1 - fromBackwards1);
            ret.AfterBreak = s.Substring(i + 2 + fromBackwards2);
            return ret;
        }
    }
}
