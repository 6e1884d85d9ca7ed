/*
 * Gives four resource kinds each their own PackageIncludeOptions value, taken from the options
 * Enums namespace, in one data contract.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class ResourcePackageSettings
	{
		[DataMember]
		public PackageIncludeOptions TranslationMemories { get; private set; }

		[DataMember]
		public PackageIncludeOptions Termbases { get; private set; }

		[DataMember]
		public PackageIncludeOptions LiveDocs { get; private set; }

		[DataMember]
		public PackageIncludeOptions QTerm { get; private set; }

		/// <summary>
		/// Enum values are stored as passed, and C# lets a cast produce a number outside the enum's
		/// defined members, so such a value is not rejected here.
		/// </summary>
		public ResourcePackageSettings(PackageIncludeOptions translationMemories, PackageIncludeOptions termbases, PackageIncludeOptions liveDocs, PackageIncludeOptions qTerm)
		{
			TranslationMemories = translationMemories;
			Termbases = termbases;
			LiveDocs = liveDocs;
			QTerm = qTerm;
		}
	}
}
