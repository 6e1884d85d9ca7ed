/*
 * Reads the "cxt-def" catalog into a dictionary that maps each context id to an element holding
 * the id of its single "fmt" child, and collects the context ids referenced by an "sdl:cxt" list.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class SDLXLIFFCxtElement
	{
		private string fmtId;

		public string FmtId => fmtId;

		public SDLXLIFFCxtElement()
		{
			fmtId = string.Empty;
		}

		public SDLXLIFFCxtElement(string fmtId)
		{
			this.fmtId = fmtId;
		}

		/// <summary>
		/// A cxt-def with no fmt child, or with more than one, maps to an element whose FmtId is
		/// empty. Only the multiple case logs a warning, and only when options are given. A
		/// repeated cxt-def id makes dictionary.Add throw.
		/// </summary>
		public static Dictionary<string, SDLXLIFFCxtElement> ReadSDLXliffCxtCatalog(string cxtDefs, ParagraphBasedImportOptions pbio = null)
		{
			Dictionary<string, SDLXLIFFCxtElement> dictionary = new Dictionary<string, SDLXLIFFCxtElement>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(cxtDefs);
			foreach (XmlElement item in xmlDocument.GetElementsByTagName("cxt-def"))
			{
				string attribute = item.GetAttribute("id");
				SDLXLIFFCxtElement value = new SDLXLIFFCxtElement();
				XmlNodeList elementsByTagName = item.GetElementsByTagName("fmt");
				if (elementsByTagName.Count > 1)
				{
					if (pbio != null)
					{
						((IBasicProgressContext)pbio.ProgressListener).LogWarning("More than 1 fmt tags found for cxt-def tag with id: " + attribute);
					}
				}
				else if (elementsByTagName.Count != 0)
				{
					XmlElement xmlElement = elementsByTagName[0] as XmlElement;
					value = new SDLXLIFFCxtElement(xmlElement.GetAttribute("id"));
				}
				dictionary.Add(attribute, value);
			}
			return dictionary;
		}

		/// <summary>
		/// Appends to the caller's list, in document order, the id of every element whose qualified
		/// name is "sdl:cxt", keeping duplicates.
		/// </summary>
		public static void AddCxtIdListFromCxtsElement(string cxts, List<string> idList)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(cxts);
			foreach (XmlElement item in xmlDocument.GetElementsByTagName("sdl:cxt"))
			{
				idList.Add(item.GetAttribute("id"));
			}
		}
	}
}
