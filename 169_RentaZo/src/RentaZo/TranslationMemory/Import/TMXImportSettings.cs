using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Import
{
	/// <summary>
	/// How a TMX file is imported: the tag and formatting options, the storage behavior for unknown or
	/// mistyped properties, and custom property values given for every entry (those in OverridePropertiesInTMX
	/// replace the file's own values).
	/// </summary>
	[Serializable]
	public class TMXImportSettings
	{
		public bool IntelligentTMMigrationTrados { get; set; }
		public bool ImportRentaZoFormatting { get; set; }
		public bool ImportTuAsTags { get; set; }
		public bool CustomTags { get; set; }
		public TMStorageBehavior TMStorageBehavior { get; set; }
		public TMEntryMetadata CustomPropertyValues { get; set; }
		public List<string> OverridePropertiesInTMX { get; set; }
	}
}
