namespace RentaZo.Project.ProjectOperations
{
	/// <summary>
	/// Answers if a single translator can handle a specific task from a language point of view. For more details, 
	/// see the categories below. 
	/// </summary>
	public enum LanguagePairMatchType
	{
		/// <summary>
		/// The translator is hopelessly off, he is not appropriate in any way. Don't even consider this candidate; 
		/// don't include him as a contributer, try anyone else. If there is no suitable candidate, let the PM create 
		/// a new language direction.
		/// </summary>
		NoMatch,

		/// <summary>
		/// None specified at the moment. Either he can handle any source language with lower confidence, or he can 
		/// handle any target language with lower confidence. Just think about it this way: If this is the lowest 
		/// confidence level, this user qualifies if no better candidates can be found. If there is no suitable candidate, let the PM create 
		/// a new language direction. (Whether higher priority candidates are specified after this one or not does not
		/// matter.)
		/// </summary>
		PermissiveSourceAndTargetMatch,

		/// <summary>
		/// The candidate can handle the source language but can only approximatively handle the target language. This 
		/// is a higher confidence level than PermissiveSourceAndTargetMatch, but it's still not 100% accurate. Only use this candidate if there are no
		/// candidates left that have something more accurate.
		/// </summary>
		PermissiveSourceMatch,

		/// <summary>
		/// The translator knows the exact same language pair combination, in the same direction.
		/// </summary>
		ExactMatch
	}
}
