using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Schema;
using System.IO;
using System.Reflection;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
	/// <summary>
	/// KnownHunspellDictionaries contains all hunspell dictionaries rentaZo has a record of.
	/// </summary>
	public class KnownHunspellDictionaries
	{
		private static object syncObject = new object();
        private static List<HunspellDictionary> dictionaries = null;

        /// <summary>
        /// Loads the dictionaries from HunspellDictionaries.xml, embedded in the DLL
        /// </summary>
        private static void load()
		{
			// The lock covers only the deserialisation. The getter tests for null outside it, so
			// two first readers may each load the list, and the later assignment wins.
			lock (syncObject)
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				// The resource name is the assembly's default namespace plus the file name;
				// renaming or moving the XML file changes it.
				using (Stream listStream = assembly.GetManifestResourceStream("RentaZo.TranslationEnvironment.SpellCheck.Hunspell.HunspellDictionaries.xml"))
				{
					XmlSerializer dicSer = new XmlSerializer(typeof(HunspellDictionary[]));
					dictionaries = new List<HunspellDictionary>((HunspellDictionary[])dicSer.Deserialize(listStream));
				}
			}
		}

        /// <summary>
        /// Gets or sets a list of hunspell dictionaries known to rentaZo.
        /// </summary>
        public static List<HunspellDictionary> Dictionaries
        {
            get
            {
                if (dictionaries == null)
                {
                    load();
                }
                return dictionaries;
            }
            set
            {
                // Assigning null makes the next read reload the list from the embedded XML.
                dictionaries = value;
            }
        }
    }
}
