/*
 * Serializable field-for-field mirror of RentaZo.DocConverters.RESX.ResXFilterConfiguration: the
 * public constructor copies from an instance of that type, and Migrate builds a new one back from
 * these fields.
 */
using System;
using System.Collections;

namespace RentaZo.Translation
{
	[Serializable]
	public class ResXFilterConfiguration
	{
		public string fullResxContent;
		public string diffResxContent;
		public bool isCompressed;
		public bool incrementalExport;
		public ArrayList editableFields;


		protected ResXFilterConfiguration()
		{
		}


		public ResXFilterConfiguration(RentaZo.DocConverters.RESX.ResXFilterConfiguration orig)
		{
			this.diffResxContent = orig.DiffResxContent;
			this.editableFields = orig.editableFields;
			this.fullResxContent = orig.FullResxContent;
			this.incrementalExport = orig.incrementalExport;
			this.isCompressed = orig.IsCompressed;
		}

		public RentaZo.DocConverters.RESX.ResXFilterConfiguration Migrate()
		{
			RentaZo.DocConverters.RESX.ResXFilterConfiguration rfc = new RentaZo.DocConverters.RESX.ResXFilterConfiguration(isCompressed, fullResxContent, diffResxContent);
			rfc.incrementalExport = incrementalExport;
			// The editableFields list is assigned by reference, not copied, so both objects share
			// later changes to it.
			rfc.editableFields = editableFields;
			return rfc;
		}
	}
}
