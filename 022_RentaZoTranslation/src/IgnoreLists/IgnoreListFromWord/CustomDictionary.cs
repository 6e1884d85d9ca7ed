using System.IO;

using RentaZo.Languages;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	/// <summary>
	/// A Word custom dictionary file (a .dic word list, first line "#LID nnnn" naming its language): its language
	/// (null when the file names none the program maps), its location and its name, the file name without its
	/// extension unless given. Written from its callers (WordCustomDictionaryReader, ImportDictionariesJob,
	/// IgnoreListImportFromWord).
	/// </summary>
	public class CustomDictionary
	{
		public CustomDictionary(Language language, string location, string name)
		{
			Language = language;
			Location = location;
			Name = name ?? Path.GetFileNameWithoutExtension(location);
		}

		public Language Language { get; }

		public string Location { get; }

		public string Name { get; }

		public override string ToString() => Language == null ? Name : Name + " (" + Language.LangCode + ")";
	}
}
