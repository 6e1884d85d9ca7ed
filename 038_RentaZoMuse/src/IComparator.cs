using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Muse
{
	/// <summary>
	/// IComparator is a generic interface for TU comparators
	/// </summary>
	public interface IComparator
	{
		int ElementCount{set;}
		bool UniteNormalisedScore{get;}
		/// <summary>
		/// Returns a score from the two single frequencies and the joint frequency.
		/// </summary>
		int GetScore(int xFreq, int yFreq, float xyFreq);
	}
}
