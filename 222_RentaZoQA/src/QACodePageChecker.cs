/*
 * Flags every character in the target text that the configured target code page cannot encode,
 * adding one warning per offending character. A detector is looked up from the configured code
 * page. If that detector is not valid, the whole check is skipped without any warning.
 */
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System.Reflection;

namespace RentaZo.QA
{
    internal class QACodePageChecker : QACheckerBase
    {
        public QACodePageChecker(int providerId) : base(providerId)
        {
        }

        public override bool Enabled
        {
            get
            {
                return QAModule.QAConfiguration != null && QAModule.QAConfiguration.TargetLangOptions.CheckForCorruptCharacter;
            }
        }


        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            if (!QAModule.QAConfiguration.TargetLangOptions.CheckForCorruptCharacter)
                return;
            CodePageDetector cpd = CodePageDetector.GetDetector(QAModule.QAConfiguration.TargetLangOptions.CodePage);
            // An unusable code page yields no warnings at all rather than flagging every
            // character.
            if (!cpd.Valid)
                return;
            string tgt = ((Segment)target).Text;
            // Each occurrence is reported separately, so a text with the same unsupported
            // character three times produces three warnings. Each warning carries that character
            // as its extra data.
            for (int i = 0; i < tgt.Length; i++)
            {
                char c = tgt[i];
                if (!cpd.isThisCharPartOfTheEncoding(c))
                {
                    string msg = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QACodePageChecker.Warning"), c.ToString());
                    warnings.Add(new SegmentInfo(ProviderId, 13, msg, true, true, ((Segment)target).Id, trDocName, c.ToString()));
                }
            }
        }
    }
}
