using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Translation.Termbase
{
    public class TBLanguageComparer : IComparer<TBLanguageDetailsControlViewModel>
    {
        private readonly TBHit tbHit;

        public TBLanguageComparer(TBHit tbHit)
        {
            this.tbHit = tbHit;
        }

        /// <summary>
        /// Source beats everything, then target, then the display name in alphabetical order. If
        /// both sides share the source code, they count as equal.
        /// </summary>
        public int Compare(TBLanguageDetailsControlViewModel x, TBLanguageDetailsControlViewModel y)
        {
            if (x.LanguageCode == this.tbHit.SourceLanguage)
                return y.LanguageCode == this.tbHit.SourceLanguage ? 0 : -1;
            if (y.LanguageCode == this.tbHit.SourceLanguage)
                return 1;
            if (x.LanguageCode == this.tbHit.TargetLanguage)
                return y.LanguageCode == this.tbHit.TargetLanguage ? 0 : -1;
            if (y.LanguageCode == this.tbHit.TargetLanguage)
                return 1;
            return string.Compare(x.LanguageString, y.LanguageString);
        }
    }
}
