/*
 * Maps each HeavyResourceTypes value to a short label and offers extension predicates that each
 * test for a single value.
 */
using System;
using RentaZo.Common.Resources;

namespace RentaZo.Common.ResFx
{
	public static class HeavyResourceTypeHelper
	{
		/// <summary>
		/// Corpus yields "RD", not its own name. Any value outside the four handled cases throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static string GetResourceTypeName(HeavyResourceTypes heavyResourceType)
		{
			switch (heavyResourceType)
			{
				case HeavyResourceTypes.TM:
					return "TM";
				case HeavyResourceTypes.TB:
					return "TB";
				case HeavyResourceTypes.Corpus:
					return "RD";
                case HeavyResourceTypes.Muse:
                    return "Muse";
				default:
					throw new ArgumentOutOfRangeException("heavyResourceType");
			}
		}

		/// <summary>
		/// These are extension methods, so callers can write type.IsTM() instead of comparing
		/// against the enum.
		/// </summary>
		public static bool IsTM(this HeavyResourceTypes heavyResourceType)
		{
			return heavyResourceType == HeavyResourceTypes.TM;
		}

		public static bool IsTB(this HeavyResourceTypes heavyResourceType)
		{
			return heavyResourceType == HeavyResourceTypes.TB;
		}

		public static bool IsCorpus(this HeavyResourceTypes heavyResourceType)
		{
			return heavyResourceType == HeavyResourceTypes.Corpus;
		}

        public static bool IsMuse(this HeavyResourceTypes heavyResourceType)
        {
            return heavyResourceType == HeavyResourceTypes.Muse;
        }
    }
}
