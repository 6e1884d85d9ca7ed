namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// The RentaZo-Xliff export for QA add-ins; its own attributes and elements are in the "MQXliff" namespace, the one
	/// the program's XLIFF export (RentaZo.Translation.XliffExportPolicy) writes and its import reads.
	/// </summary>
	public class AddinXliffExportPolicy
	{
		public static string NamespaceURIStatic => "MQXliff";
	}
}
