/*
 * Holds a serializable record for one resource: a key Guid, a primary flag, a locally-handled
 * flag, a language code and a filter Guid, each exposed through a get/set property. The overloaded
 * constructors fill different subsets of these fields and leave the rest at their defaults, false,
 * null or Guid.Empty. Clone copies all five fields into a new instance, and keyEquals makes two
 * records match by Guid alone.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RentaZo.Common.Data
{
	[Serializable]
	public class HeavyResourceInfo : InfoBase
	{
#region private members
		private Guid guid;
		private bool isPrimary;
		private bool handledLocally;
		/// <summary>
		/// OptionalField lets binary deserialization accept data that lacks this field, leaving it
		/// null; filterGuid below likewise stays Guid.Empty when absent.
		/// </summary>
		[OptionalField]
		private string languageCode;
		[OptionalField]
		private Guid filterGuid;
#endregion
#region constructors
		public HeavyResourceInfo(){}

		public HeavyResourceInfo(Guid guid)
		{ this.guid = guid; }

		public HeavyResourceInfo(Guid guid, bool isPrimary, string languageCode)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.languageCode = languageCode;
		}

        public HeavyResourceInfo(Guid guid, bool isPrimary, string languageCode, Guid filterGuid)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.languageCode = languageCode;
            this.filterGuid = filterGuid;
		}

		public HeavyResourceInfo(Guid guid, bool isPrimary, bool handledLocally, string languageCode)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.languageCode = languageCode;
			this.handledLocally = handledLocally;
        }

        public HeavyResourceInfo(Guid guid, bool isPrimary, bool handledLocally, string languageCode, System.Guid filterGuid)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.languageCode = languageCode;
			this.filterGuid = filterGuid;
			this.handledLocally = handledLocally;
		}
#endregion
#region properties
		public Guid Guid 
		{ 
			get { return guid; }
			set { guid = value; }
		}

		public bool IsPrimary 
		{ 
			get { return isPrimary; }
			set { isPrimary = value; }
		}

		public string LanguageCode 
		{
			get { return languageCode; }
			set {languageCode = value; }
		}

        public Guid FilterGuid
		{
			get { return filterGuid; }
			set { filterGuid = value; }
		}
		
		/// <summary>
		/// XmlIgnore keeps this flag out of XML serialization, so a record read back from XML has
		/// it false.
		/// </summary>
		[XmlIgnore]
		public bool HandledLocally
		{
			get { return handledLocally; }
			set { handledLocally = value; }
		}
#endregion
		public HeavyResourceInfo Clone()
		{
            return new HeavyResourceInfo(this.guid, this.isPrimary, this.handledLocally, this.languageCode, this.filterGuid);
		}

		/// <summary>
		/// Only the Guid decides key equality; flags, language and filter are ignored, so two
		/// records with the same Guid count as the same key.
		/// </summary>
		protected internal override bool keyEquals( InfoBase rhs )
			{ return guid == ((HeavyResourceInfo)rhs).guid; }
	}
}
