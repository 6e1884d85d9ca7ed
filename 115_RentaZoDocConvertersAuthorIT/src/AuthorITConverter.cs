/*
 * Plugs AuthorIT XML projects into the shared XML converter base by supplying a file-type
 * description, a display name, the filter name and a default configuration.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XmlFloodBase;

#nullable enable

namespace RentaZo.DocConverters.AuthorIT
{
	public class AuthorITConverter : XmlFloodConverterBase
	{
		public const string ExtensionDescriptionConst = "AuthorIT projects (*.xml)";

		public override string ExtensionDescriptionRaw
		{
			get { return ExtensionDescriptionConst; }
		}

		public override string ToString()
		{
			return "AuthorIT Filter";
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string? primaryFileName = null, string?[]? additionalFileNames = null)
		{
			// Builds the default configuration from the filter name and the inherited
			// xmlconfiguration; both file-name arguments are ignored.
			return new AuthorITConfig(FloodFilterName, xmlconfiguration);
		}


		public override string FloodFilterName
		{
			get { return "AuthorIT"; }
		}
	}
}
