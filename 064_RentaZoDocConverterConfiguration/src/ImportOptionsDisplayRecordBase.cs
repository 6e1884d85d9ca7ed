namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// A row of an import options list: the import task's filter settings and the configuration chosen for it. Written
	/// from its callers (DocConverterConfigForm; 120's import options grid and 158's corpus import record derive from it);
	/// no part holds it.
	/// </summary>
	public abstract class ImportOptionsDisplayRecordBase
	{
		public IImportTaskConfigProvider ImportTaskConfigProvider { get; protected set; }

		public ImportConfigContainer CurrentContainer { get; set; }
	}
}
