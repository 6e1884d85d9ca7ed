/*
 * Checks that the final character of a translated segment matches its source whenever the source
 * ends in punctuation. On a mismatch it edits the target's autoCorrection copy, either replacing a
 * final punctuation mark or appending the source's one, and adds warning 12 whose long description
 * shows the corrected text.
 */
using System.Text;
using RentaZo.Common.Interfaces;
using RentaZo.Common;
using System.Reflection;

namespace RentaZo.QA
{
    class QAEndingPunctuationChecker : QACheckerBase
    {
        public QAEndingPunctuationChecker(int providerId)
            : base(providerId)
        {
        }

        public override bool Enabled
        {
            get
            {
                return QAModule.QAConfiguration != null ? QAModule.QAConfiguration.CheckEndingPunctuation : false;
            }

        }

        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection error, ISegmentInfoCollection warning, string trDocName, bool isExport)
        {
            if (!QAModule.QAConfiguration.CheckEndingPunctuation)
            {
                return;
            }

            // Nothing is reported when either text is empty or the source does not end in
            // punctuation; the length tests also keep the Length - 1 indexes in range.
            if (source.Text.Length == 0 || target.Text.Length == 0 || !(RentaZo.Common.CharType.isPunctuation(source.Text[source.Text.Length - 1])))
            {
                return;
            }

            string sourceText = source.Text;
            string targetText = target.Text;

            // Only the single last character is compared: source "Hello." with target "Hallo!"
            // goes on, while target "Hallo." stops here.
            if (targetText[targetText.Length-1] != sourceText[sourceText.Length-1])
            {
                //insert punctuation into the corrected segment int the be end, so that all the tags will stay in their places
                if (target.autoCorrection == null)
                {
                    // An existing autoCorrection is reused, so edits other checkers already made
                    // to it are kept and this one is added on top.
                    target.autoCorrection = target.Clone();
                }

                Segment corrected = target.autoCorrection;

                // This test reads the original target text, while the removal and insertion act on
                // the end of corrected.Text: "Hallo!" becomes "Hallo.", and "Hallo" also becomes
                // "Hallo.".
                if (RentaZo.Common.CharType.isPunctuation(targetText[targetText.Length - 1]))
                {
                    corrected.RemoveString(corrected.Text.Length - 1, 1);
                    corrected.InsertString(corrected.Text.Length, sourceText[sourceText.Length - 1].ToString(), false, false,false);
                }
                else
                {
                    corrected.InsertString(corrected.Text.Length, sourceText[sourceText.Length - 1].ToString(), false,false,false);
                }

                string shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
                    "QAEndingPunctuationChecker.Warning");

                string longDesc = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
                    "QAEndingPunctuationChecker.LongDescription"), corrected.Text);

                warning.Add(new SegmentInfo(ProviderId, 12, shortDesc, true, true, target.Id, trDocName, longDesc));
            }
        }
    }
}
