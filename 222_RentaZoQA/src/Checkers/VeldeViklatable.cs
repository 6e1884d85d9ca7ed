using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.QA.Checkers
{
	/// <summary>
	/// Reports source items that translate automatically but whose expected translation is missing
	/// from the target.
	/// </summary>
	internal class VeldeViklatable : QACheckerBase
	{
		private VeldeVikComparer atComparer = new VeldeVikComparer();
		public VeldeViklatable(ProblemNameRegistry reg)
		{
			reg.Add(140, QADefaultSeverity.Warning_CanChange);
		}

        public override bool  Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckVeldeViklatables;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations config = ie.Config;
          
            if (ie.VeldeViklationManager == null)
            {
                return;
            }

            RentaZo.CoreStructures.Segment S = unit.Source;
            RentaZo.CoreStructures.Segment T = unit.Target;

            if (!config.CheckVeldeViklatables)
                return;

            RentaZo.TranslationEnvironment.Common.IVeldeViklationManager veldeViklationManager = ie.VeldeViklationManager;

            List<Highlight> highlightsToPush;

            TranslationEnvironment.Common.NonVeldeVikLookUpOptions options = new TranslationEnvironment.Common.NonVeldeVikLookUpOptions(false, null, null, null);

            TranslationEnvironment.Common.VeldeViklatableHit[] veldeVikHits = veldeViklationManager.Lookup(unit.Source, out highlightsToPush, options);

            // used to allow more than one highlight of the same term
            int targetFoundPositionFrom = 0;

            int i;
            // The boolean array corresponds to the characters in the source segment.
            bool[] highlightedCharArray = new bool[S.Length];
            
            // Sorting groups hits with equal S1 together, ordered by source start position; the
            // target search offset below relies on this order so repeated occurrences of the same
            // term match successive target occurrences.
            System.Array.Sort(veldeVikHits, atComparer);
            for (int i1 = 0; i1 < veldeVikHits.Length; i1++)
            {
                // we look for the AT's S2 string in the target. Each time we find it, mark the covered source characters.
                TranslationEnvironment.Common.VeldeViklatableHit currentHit = veldeVikHits[i1];
                TranslationEnvironment.Common.VeldeViklatableHit nextHit = null;

                if (i1 < (veldeVikHits.Length - 1))
                    nextHit = veldeVikHits[i1 + 1];

                // The search resumes after the previous match of the same S1, so two equal source
                // terms need two separate occurrences in the target to both count as translated.
                if ((i = T.FinalView.PlainText.IndexOf(currentHit.GetText2.FinalView.PlainText, targetFoundPositionFrom, System.StringComparison.InvariantCulture)) != -1)
                {
                    // if the next hit start is at the same position the terms are next to each other (maybe equal in s1, but we mark both highlights)
                    if (nextHit != null && currentHit.StartPosInSegment == nextHit.StartPosInSegment)
                        targetFoundPositionFrom = i;
                    else
                        targetFoundPositionFrom = i + 1;
                    
                    // Every source character covered by a hit whose translation was found is
                    // marked; a hit is reported later only if at least one of its characters stays
                    // unmarked.
                    for (int j = currentHit.StartPosInSegment.Value; j != currentHit.StartPosInSegment.Value + currentHit.LengthInSegment; ++j )
                    {
                        highlightedCharArray[j] = true;
                    }
                }

                // we start to compare items whose S1 are diffrent, reset targetFoundPositionFrom
                if (i1 < (veldeVikHits.Length - 1) && currentHit.S1.CompareTo(veldeVikHits[i1 + 1].S1) != 0)
                {
                    targetFoundPositionFrom = 0;
                }
            }

            // Used as a set: the value is ignored, and the key check keeps a hit from being
            // reported more than once when several of its characters are unmarked.
            Dictionary<TranslationEnvironment.Common.VeldeViklatableHit, int> problemsToAdd = new Dictionary<TranslationEnvironment.Common.VeldeViklatableHit, int>();

            // Checking and adding items to the QA list. Even if no problem found on segment, check AT candidates.
            for (int j = 0; j != highlightedCharArray.Length; ++j)
            {
                if (highlightedCharArray[j])
                    continue;

                // this is not highlighted, check if it is a beginning of an AT candidate
                foreach (TranslationEnvironment.Common.VeldeViklatableHit hit in veldeVikHits)
                {
                    // A hit overlapping a character that another found hit already covered is
                    // still reported if it has some unmarked character of its own.
                    if ((hit.StartPosInSegment.Value <= j) && 
                        (hit.StartPosInSegment.Value + hit.LengthInSegment > j) &&
                        !problemsToAdd.ContainsKey(hit))
                    {
                        problemsToAdd.Add(hit, 1);
                    }
                    
                }
            }

            foreach (TranslationEnvironment.Common.VeldeViklatableHit problemSource in problemsToAdd.Keys)
            {
                // The segment hash ties the warning to this source text; 140 is the problem code
                // registered in the constructor.
                ewr.Add(140, 9, new string[] { problemSource.GetText1.Text.ToString(), problemSource.GetText2.Text.ToString() }, true, problemSource.StartPosInSegment, problemSource.LengthInSegment, S.GetHashCode(), true);
            }
        }
		
		class VeldeVikComparer : System.Collections.Generic.IComparer<TranslationEnvironment.Common.VeldeViklatableHit>
		{
            public int Compare(TranslationEnvironment.Common.VeldeViklatableHit x, TranslationEnvironment.Common.VeldeViklatableHit y)
			{
				// Nulls sort first so the comparer stays consistent if the lookup returns null
				// entries.
				if (x == null && y == null)
					return 0;
				
				if (x == null && y != null)
					return -1;
				   
				if (x != null && y == null)
					return 1;
				
					
				int res = x.S1.CompareTo(y.S1);
				
				// Equal S1 values fall back to source start position, giving the left-to-right
				// order the target search depends on.
				if (res == 0)
					res = x.StartPosInSegment.CompareTo(y.StartPosInSegment);
			
				
				return res;
			}
		}
	}
}
