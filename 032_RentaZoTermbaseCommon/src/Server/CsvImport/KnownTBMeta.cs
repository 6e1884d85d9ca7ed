/*
 * Defines string constants that identify metadata categories, with each constant's value matching
 * its own name. The class holds nothing but these constants, so code refers to them through the
 * class name and never needs an instance.
 */
using RentaZo.Common;

namespace RentaZo.Termbase.Common.Server.CsvImport
{
	/// <summary>
	/// For a list of known meta categories' IDs
	/// </summary>
	public class KnownTBMeta
	{
		#region Metadata constants
		/// <summary>
		/// Because these are const fields, their values are copied into any assembly that
		/// references them, so changing one requires recompiling those assemblies too.
		/// </summary>
		public const string Creator = "Creator";
		public const string CreateTime = "CreateTime";
		public const string LastModified = "LastModified";
		public const string Modifier = "Modifier";
		public const string Domain = "Domain";
		public const string Subject = "Subject";
		public const string Client = "Client";
		public const string Project = "Project";
		public const string ImageCaption = "ImageCaption";
		public const string Image = "Image";
		public const string Note = "Note";
		public const string Definition = "Definition";
		public const string CaseSense = "CaseSense";
		public const string Forbidden = "Forbidden";
		/// <summary>
		/// Both the name and the value use the spelling "Treshold", so any text compared against
		/// this constant must match that spelling exactly.
		/// </summary>
		public const string PartialTreshold = "PartialTreshold";
		public const string PrefixBoundaries = "PrefixBoundaries";
		public const string Example = "Example";
		public const string GrammarGender = "GrammarGender";
		public const string GrammarNumber = "GrammarNumber";
		public const string GrammarPartOfSpeech = "GrammarPartOfSpeech";

		#endregion
	}
}
