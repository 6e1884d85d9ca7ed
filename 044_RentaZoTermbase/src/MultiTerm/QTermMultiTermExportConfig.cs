using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.Common.Server.MultiTermExport;
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.MultiTerm
{
	/// <summary>
	/// Holds the settings for exporting terminology to the other tool.
	/// </summary>
	public class QTermMultiTermExportConfig
	{
		public string[] Languages;

		public TBFilterInfo FilterInfo { get; set; }		//filter by tranlation unit and language
		public string OutputLang { get; set; }				//language 3 letter code
		public List<MetaFilterItem> MetaFilter { get; set; }	//filter by metafields
		public Boolean OmitRentazoMeta { get; set; }
		/// <summary>
		/// When this is set, picklist values are written with their text made underscore-safe
		/// instead of as numeric IDs.
		/// </summary>
		public Boolean UnderscorizePicklistValues { get; set; }	//if true picklist meta values will not be exported as editID_NumValue but as editID_underscorizedValue
		public MultiTermExportMapping FieldMapping { get; set; }	//specifies what fields will be exported, and how
	}
}
