using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.QA.XmlCheckers
{
    /// <summary>
    /// Reports problem 3 once per segment when target closing tags do not close the innermost open
    /// tag with the same name.
    /// </summary>
    class InlineTagOrder : QACheckerBase
    {
        public InlineTagOrder(ProblemNameRegistry reg)
            : base()
        {
            reg.Add(3, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return true;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            Segment source = unit.Source;
            Segment target = unit.Target;
            QAConfigurations config = ie.Config;

            if (!config.Xml02003)
                return;

            List<string> tag_stack = new List<string>();
            for (int f = 0; f < target.FinalITags.Length; ++f)
            {
                // Standalone tags neither open nor close anything, so they do not touch the stack.
                if (target.FinalITags[f].TagType == InlineTagTypes.NoPair)
                    continue;

                if (target.FinalITags[f].TagType == InlineTagTypes.Opening)
                {
                    // add to the stack
                    tag_stack.Add(target.FinalITags[f].Name);
                    continue;
                }

                if (target.FinalITags[f].TagType == InlineTagTypes.Closing)
                {
                    // pop out of the stack

                    // first, check whether such that tag if ever opened
                    bool tag_opened_ok = false;
                    // The stack is searched from its top down, so the nearest open tag of that
                    // name is found first.
                    for (int st = tag_stack.Count - 1; st >= 0; --st)
                        if (tag_stack[st] == target.FinalITags[f].Name)
                        {
                            tag_opened_ok = true;
                            break;
                        }

                    if (tag_opened_ok == false)
                    {
                        // the inline tag was never opened, meaning this is a structural error
                        // (but this is rather troubleshoot otherwise)
                        if (tag_stack.Count != 0)       // for paired tags, opening tags are already checked
                        {
                            ewr.Add(3, 8, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
                            // Only one order warning per segment: the check stops at the first
                            // violation.
                            return;
                        }
                    }
                    else
                    {
                        // the tag was opned OK and we try to crose a tag that was opened after this one
                        // (not totally as it does not check whether it is exactly the previous one, got to that later)
                        if (tag_stack[tag_stack.Count - 1] == target.FinalITags[f].Name)
                            // if it is the inmost one, then that's clearly OK
                            tag_stack.RemoveAt(tag_stack.Count - 1);
                        else
                        {
                            // otherwise it's a violation
                            ewr.Add(3, 8, null, true, CharIndex.Invalid, 0, 0, false, null, false, false);
                            return;
                        }
                    }
                    continue;
                }
            }
        }
    }
}
