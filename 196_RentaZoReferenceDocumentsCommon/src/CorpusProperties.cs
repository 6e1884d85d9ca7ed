/*
 * Carries the user-editable properties of a corpus, which CorpusInfo.UpdateMutableProperties
 * copies, plus the index engine choice, exposed to XML as a name.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class CorpusProperties : IIdentifiableSupportName, IIdentifiable, ISupportName
	{
		public int DataVersion = 1;

		public Guid Guid;

		public bool ReadOnly;

		public string Name = string.Empty;

		public string Description = string.Empty;

		public string Project = string.Empty;

		public string Client = string.Empty;

		public string Subject = string.Empty;

		public string Domain = string.Empty;

		private List<string> langlist = new List<string>();

		[XmlIgnore]
		public CorpusIndexEngineType IndexEngine;

		[XmlElement("IndexEngine")]
		public string IndexEngineName
		{
			get
			{
				return IndexEngine.ToString();
			}
			set
			{
				// Accepts the name in any case, and a numeric string only if it names a defined
				// member. Null, unknown or undefined values fall back to Lucene, so reading this
				// element never fails.
				CorpusIndexEngineType result;
				bool flag = Enum.TryParse(value, ignoreCase: true, out result) && Enum.IsDefined(typeof(CorpusIndexEngineType), result);
				IndexEngine = (flag ? result : CorpusIndexEngineType.Lucene);
			}
		}

		public List<string> Languages
		{
			get
			{
				return langlist;
			}
			set
			{
				langlist = value;
			}
		}

		[XmlIgnore]
		Guid IIdentifiable.Guid
		{
			get
			{
				return Guid;
			}
		}

		[XmlIgnore]
		string ISupportName.Name
		{
			get
			{
				return Name;
			}
		}
	}
}
