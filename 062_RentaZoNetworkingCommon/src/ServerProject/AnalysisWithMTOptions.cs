using RentaZo.Common;
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>Encapsulates the options for analysis with Machine Translation resources.
	/// 
	///	@remarks
	/// This object is only a container of different options for the kinds of Machine Translation resources we're using.
	/// It executes nothing at all.
	/// This class provides options for the analysis of a server project, adding Machine Translation to it.
	/// </summary>
	[Serializable]
	public class AnalysisWithMTOptions
	{
		/// <summary>
		/// Gets a value indicating whether [only unambiguous matches].
		/// </summary>
		/// <value><c>true</c> if [only unambiguous matches]; otherwise, <c>false</c>.</value>
		public bool OnlyUnambiguousMatches
		{
			// Init-only: options are fixed once the object is built and cannot change later.
			get; init;
		}

		/// <summary>
		/// Gets the hit acceptance.
		/// </summary>
		/// <value>The hit acceptance.</value>
		public PreTranslateAcceptance HitAcceptance
		{
			// Init-only, like the other options; an unset value keeps the enum's default.
			get; init;
		}

		/// <summary>
		/// Gets the resource filter.
		/// </summary>
		/// <value>The resource filter.</value>
		public RentaZo.Common.Project.PreTransFilter ResourceFilter
		{
			// Init-only; a reference left unset stays null.
			get; init;
		}
	}
}
