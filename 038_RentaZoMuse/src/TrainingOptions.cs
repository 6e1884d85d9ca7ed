using RentaZo.Common;

namespace RentaZo.Muse
{
	/// <summary>
	/// Additional options for training a Muse.
	/// </summary>
	public class TrainingOptions
	{
		/// <summary>
		/// Frequency above which considered difference.
		/// </summary>
		public int diffFreq;
		
		/// <summary>
		/// The frequency threshold for cutting frequent words in percent:
		/// filter out the given percentage of the most frequent words.
		/// </summary>
		public int freqWordVolCutPercent;
		
		/// <summary>
		/// The keyword percent impact on final training results.
		/// </summary>
		public int keyWordVolCutPercent;
		
		/// <summary>
		/// The IComparator implementation to use.
		/// </summary>
		public IComparator comparator;
		
		/// <summary>
		/// The filter out segment pairs above this limit.
		/// </summary>
		public int segPairProcessingLimit = -1;

		public int filterCutFrequencyRatio = 4;
		
		public int expressionCutFreq = 5;
		
		public int minimumSupportForCorrelation = 3;

		/// <summary>
		/// Toggle whether Muse should packages (dump) of data while training.
		/// </summary>
		public bool createDumpFiles;
	}
}
