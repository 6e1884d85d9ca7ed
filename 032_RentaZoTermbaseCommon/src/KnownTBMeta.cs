namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Known termbase metadata
	/// </summary>
	public class KnownTBMeta
	{
		/// <summary>
		/// Name of creator metadata
		/// </summary>
		public const string Creator = "Creator";
		/// <summary>
		/// Name of create time metadata
		/// </summary>
		public const string CreateTime = "CreateTime";
		/// <summary>
		/// Name of last modified time metadata
		/// </summary>
		public const string LastModified = "LastModified";
		/// <summary>
		/// Name of the modifier
		/// </summary>
		public const string Modifier = "Modifier";
		/// <summary>
		/// Name of domain metadata
		/// </summary>
		public const string Domain = "Domain";
		/// <summary>
		/// Name of Subject metadata
		/// </summary>
		public const string Subject = "Subject";
		/// <summary>
		/// Name of Client metadata
		/// </summary>
		public const string Client = "Client";
		/// <summary>
		/// Name of Project metadata
		/// </summary>
		public const string Project = "Project";
		/// <summary>
		/// Name of image caption metadata
		/// </summary>
		public const string ImageCaption = "ImageCaption";
		/// <summary>
		/// Name of image metadata
		/// </summary>
		public const string Image = "Image";
		/// <summary>
		/// Name of note metadata
		/// </summary>
		public const string Note = "Note";
		/// <summary>
		/// Name of definition metadata
		/// </summary>
		public const string Definition = "Definition";
		/// <summary>
		/// Name of the case sensitivity metadata
		/// </summary>
		public const string CaseSense = "CaseSense";
		/// <summary>
		/// Name of the forbidden term metadata
		/// </summary>
		public const string Forbidden = "Forbidden";
		/// <summary>
		/// Name of the partial match metadata
		/// </summary>
		public const string PartialTreshold = "PartialTreshold";
		/// <summary>
		/// Name of the prefix boundaries metadata
		/// </summary>
		public const string PrefixBoundaries = "PrefixBoundaries";
		/// <summary>
		/// Name of the example sentence metadata
		/// </summary>
		public const string Example = "Example";
		/// <summary>
		/// Name of the gender metadata
		/// </summary>
		public const string GrammarGender = "GrammarGender";
		/// <summary>
		/// Name of the grammatical number metadata
		/// </summary>
		public const string GrammarNumber = "GrammarNumber";
		/// <summary>
		/// Name of the part of speech metadata
		/// </summary>
		public const string GrammarPartOfSpeech = "GrammarPartOfSpeech";
	} // KnownTBMeta
}
