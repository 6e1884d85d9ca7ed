using System;

using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// The result of a translation. The confidence is [0.0 .. 1.0]. If the Translation is null,
	/// then there was no result. Optional Info string may give some info about the source of the
	/// translation, e.g. "Translated by Provider XY". Needless to say, strings that end up in 
	/// the user interface must be localized. Returned Exceptions do not always mean that there's
	/// no valid translation (e.g. if a translation returns an attached resource). In this case,
	/// the plugin may still return a valid Translation object (perhaps with Confidence 0), and
	/// use the Exception field for displaying resource-level warnings or messages. 
	/// </summary>
	public class TranslationResult
	{
		public Segment Translation;
		/// <summary>
		/// Nothing here clamps Confidence; keeping it within [0.0 .. 1.0] is the plugin's job.
		/// </summary>
		public double  Confidence;
		public string  Info;
		public string  ConfidenceProviderName;
		/// <summary>
		/// Decide whether a result exists from Translation, not Exception, since both may be set
		/// together.
		/// </summary>
		public Exception Exception;
	}
}
