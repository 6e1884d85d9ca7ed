/*
 * Stores the trans unit descriptors of one project id, grouped by target language and keyed by
 * ELTransUnitId, and reads and writes them as a filedescriptor XML element. A reverse map from id
 * to target language is rebuilt after reading and kept in step by AddTransUnitDescriptor. Lookups
 * use that map to find the right language bucket before fetching the descriptor.
 * TryGetEasylingTransUnitDescriptor offers an exact id lookup and a looser match through
 * ELTransUnitId.RawIdMatches. AddEntriesToStructuralLabelEasylingIdMapping feeds the label map
 * kept by ELPreviewDescriptor.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using System.Linq;

namespace RentaZo.CoreStructures
{
	public class ELFileDescriptor
	{
		public const string FileDescriptorString = "filedescriptor";
		private const string easylingTransUnitDescriptorListString = "transunitdescriptorlist";
		private const string transUnitDescriptorString = "transunitdescriptor";
		private const string idAttribute = "id";
		private const string targetLangAttribute = "targetlang";

		public readonly string ProjectId;

		/// <summary>
		/// Maps a target language code to an id, and the id to its descriptor.
		/// </summary>
		private Dictionary<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>> easylingTransUnitDescriptors;
		/// <summary>
		/// Maps an id back to its language. Because Add throws on a duplicate key here, an id can
		/// sit under only one language.
		/// </summary>
		private Dictionary<ELTransUnitId, string> easylingIdTargetLanguageMapping;

		public ELFileDescriptor(string projectId)
		{
			ProjectId = projectId;
			easylingTransUnitDescriptors = new Dictionary<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>>();
			easylingIdTargetLanguageMapping = new Dictionary<ELTransUnitId, string>();
		}

		/// <summary>
		/// The reader must be positioned on the filedescriptor element. A missing id attribute
		/// throws, and reading continues until the matching end element.
		/// </summary>
		public ELFileDescriptor(XmlTextReader reader)
		{
			easylingTransUnitDescriptors = new Dictionary<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>>();
			easylingIdTargetLanguageMapping = new Dictionary<ELTransUnitId, string>();

			reader.MoveToElement();
			if (reader.LocalName != FileDescriptorString)
			{
				throw new Exception("Unexpected element found in easyling preview file!");
			}
			if(reader.MoveToAttribute(idAttribute))
			{
				ProjectId = reader.Value;
			}
			else
			{
				throw new Exception(string.Format("{0} element does not contain an {1} attribute!", FileDescriptorString, idAttribute));
			}
			// IsEmptyElement is meaningful only on the element node, not on the attribute.
			reader.MoveToElement(); // for moving from attribute
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Nested elements other than descriptor lists are read past and ignored.
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != FileDescriptorString))
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == easylingTransUnitDescriptorListString)
				{
					readEasylingTransUnitDescriptorList(reader);
				}
			}
			updateEasylingIdTargetLanguageMapping();
		}

		/// <summary>
		/// Reads one transunitdescriptorlist for a single language. A list with no children does
		/// not register its language. A second list for the same language, or a repeated id within
		/// one list, throws from Dictionary.Add.
		/// </summary>
		private void readEasylingTransUnitDescriptorList(XmlTextReader reader)
		{
			reader.MoveToElement();
			if (reader.LocalName != easylingTransUnitDescriptorListString)
			{
				throw new Exception("Unexpected element found in easyling preview file!");
			}
			string targetLangCode = null;
			if (reader.MoveToAttribute(targetLangAttribute))
			{
				targetLangCode = reader.Value;
			}
			else
			{
				throw new Exception(string.Format("{0} element does not contain an {1} attribute!", easylingTransUnitDescriptorListString, targetLangAttribute));
			}
			reader.MoveToElement(); // for moving from attribute
			if (reader.IsEmptyElement)
			{
				return;
			}
			easylingTransUnitDescriptors.Add(targetLangCode, new Dictionary<ELTransUnitId, ELTransUnitDescriptor>());
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != easylingTransUnitDescriptorListString))
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == transUnitDescriptorString)
				{
					ELTransUnitDescriptor tuDescriptor = new ELTransUnitDescriptor(reader);
					easylingTransUnitDescriptors[targetLangCode].Add(tuDescriptor.EasylingId, tuDescriptor);
				}
			}
		}

		/// <summary>
		/// Rebuilds the reverse map from scratch. An id that appears under two languages throws.
		/// </summary>
		private void updateEasylingIdTargetLanguageMapping()
		{
			easylingIdTargetLanguageMapping = new Dictionary<ELTransUnitId, string>();
			foreach (KeyValuePair<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>> kvpForTargetLang in easylingTransUnitDescriptors)
			{
				foreach (ELTransUnitDescriptor tuDescriptor in kvpForTargetLang.Value.Values)
				{
					easylingIdTargetLanguageMapping.Add(tuDescriptor.EasylingId, kvpForTargetLang.Key);
				}
			}
		}

		/// <summary>
		/// If the id already exists in that language, only the new structural labels are merged
		/// into the stored descriptor, and the new descriptor's other values are dropped. A new id
		/// goes into both maps. Adding it throws if that id is already mapped to a different
		/// language.
		/// </summary>
		public void AddTransUnitDescriptor(ELTransUnitDescriptor transUnitDescriptor, string targetLanguage)
		{
			if (!easylingTransUnitDescriptors.ContainsKey(targetLanguage))
			{
				easylingTransUnitDescriptors.Add(targetLanguage, new Dictionary<ELTransUnitId, ELTransUnitDescriptor>());
			}
			if (easylingTransUnitDescriptors[targetLanguage].ContainsKey(transUnitDescriptor.EasylingId))
			{
				easylingTransUnitDescriptors[targetLanguage][transUnitDescriptor.EasylingId].AddStructuralLabelValues(transUnitDescriptor.StructuralLabels.ToList());
			}
			else
			{
				easylingTransUnitDescriptors[targetLanguage].Add(transUnitDescriptor.EasylingId, transUnitDescriptor);
				easylingIdTargetLanguageMapping.Add(transUnitDescriptor.EasylingId, targetLanguage);
			}
		}

		/// <summary>
		/// With exactMatch set, the lookup uses ELTransUnitId dictionary equality. Otherwise it
		/// takes the first id for which RawIdMatches holds, and the returned wrapper carries that
		/// stored id, which may differ from easylingId. When nothing is found, descriptor is null
		/// and the result is false.
		/// </summary>
		public bool TryGetEasylingTransUnitDescriptor(ELTransUnitId easylingId, bool exactMatch, out ELTransUnitDescriptorWithIdAndTargetLang descriptor) 
		{
			if(exactMatch)
			{
				if(easylingIdTargetLanguageMapping.ContainsKey(easylingId))
				{
					// has to contain target lang and id, otherwise the assignments were wrong at the creation of the file!
					string langCode = easylingIdTargetLanguageMapping[easylingId];
					// has to contain!
					ELTransUnitDescriptor tuDescriptor = easylingTransUnitDescriptors[langCode][easylingId];
					//build the wrapper
					descriptor = new ELTransUnitDescriptorWithIdAndTargetLang(this.ProjectId, langCode, easylingId, tuDescriptor.PageUrl, tuDescriptor.StructuralLabels.ToList());
					return true;
				}
				else
				{
					descriptor = null;
					return false;
				}
			}
			//case: searching with id-s where the position does not match (e.g. paste from absolute, cut from relative)
			if (easylingIdTargetLanguageMapping.Keys.Any(id => id.RawIdMatches(easylingId)))
			{
				//should be just one language code (but lets play safe and search for the first match
				string langCode = easylingIdTargetLanguageMapping.First(item => item.Key.RawIdMatches(easylingId)).Value;
				// has to contain the id, since we already know that the langcode exists, and it matched(raw data) with what we'search
				KeyValuePair<ELTransUnitId, ELTransUnitDescriptor> kvpTuDescriptor = easylingTransUnitDescriptors[langCode].First(item => item.Key.RawIdMatches(easylingId));
				//build the wrapper
				descriptor = new ELTransUnitDescriptorWithIdAndTargetLang(this.ProjectId, langCode, kvpTuDescriptor.Key, kvpTuDescriptor.Value.PageUrl, kvpTuDescriptor.Value.StructuralLabels.ToList());
				return true;
			}
			descriptor = null;
			return false;
		}

		/// <summary>
		/// Flattens every language bucket into one wrapper per descriptor, each with its own copy
		/// of the label list.
		/// </summary>
		public List<ELTransUnitDescriptorWithIdAndTargetLang> GetAllElTransUnitDescriptorWithIdAndTargetLangs()
		{
			List<ELTransUnitDescriptorWithIdAndTargetLang> returnValue = new List<ELTransUnitDescriptorWithIdAndTargetLang>();
			foreach (KeyValuePair<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>> kvpDict in easylingTransUnitDescriptors)
			{
				foreach (KeyValuePair<ELTransUnitId, ELTransUnitDescriptor> kvpTu in kvpDict.Value)
				{
					ELTransUnitDescriptorWithIdAndTargetLang current = new ELTransUnitDescriptorWithIdAndTargetLang(this.ProjectId, kvpDict.Key, 
						kvpTu.Key, kvpTu.Value.PageUrl, kvpTu.Value.StructuralLabels.ToList());
					returnValue.Add(current);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// An unknown language throws KeyNotFoundException. Page URLs are compared with ordinary
		/// string equality.
		/// </summary>
		public List<ELTransUnitDescriptor> GetEasylingTransUnitDescriptorsForPage(string targetLanguage, string pageUrl)
		{
			List<ELTransUnitDescriptor> returnValue = new List<ELTransUnitDescriptor>();
			foreach (KeyValuePair<ELTransUnitId, ELTransUnitDescriptor> kvp in easylingTransUnitDescriptors[targetLanguage].Where(item => item.Value.PageUrl == pageUrl))
			{
				returnValue.Add(kvp.Value);
			}
			return returnValue;
		}

		/// <summary>
		/// Writes the layout that the XmlTextReader constructor reads back: filedescriptor with an
		/// id, then one list per language with targetlang, and the descriptors inside each list. A
		/// language with no descriptors is written as an empty list, which is not registered again
		/// when the file is read.
		/// </summary>
		public void WriteIntoFile(XmlTextWriter writer)
		{
			writer.WriteStartElement(FileDescriptorString);
			writer.WriteAttributeString(idAttribute, ProjectId);
			foreach (KeyValuePair<string, Dictionary<ELTransUnitId, ELTransUnitDescriptor>> kvpLangcodeToIdToDescriptor in easylingTransUnitDescriptors)
			{
				writer.WriteStartElement(easylingTransUnitDescriptorListString);
				writer.WriteAttributeString(targetLangAttribute, kvpLangcodeToIdToDescriptor.Key);
				foreach (ELTransUnitDescriptor tuDescriptor in kvpLangcodeToIdToDescriptor.Value.Values)
				{
					tuDescriptor.WriteIntoFile(writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Adds every label of every descriptor. Dictionary.Add throws if a label is already
		/// present, including one added earlier from another file descriptor into the same
		/// dictionary.
		/// </summary>
		public void AddEntriesToStructuralLabelEasylingIdMapping(Dictionary<int, ELTransUnitId> structuralLabelEasylingIdMapping)
		{
			foreach (Dictionary<ELTransUnitId, ELTransUnitDescriptor> tuDictionaryForLangCode in easylingTransUnitDescriptors.Values)
			{
				foreach (ELTransUnitDescriptor tuDescriptor in tuDictionaryForLangCode.Values)
				{
					foreach (int structLabel in tuDescriptor.StructuralLabels)
					{
						structuralLabelEasylingIdMapping.Add(structLabel, tuDescriptor.EasylingId);
					}
				}
			}
		}
	}
}
