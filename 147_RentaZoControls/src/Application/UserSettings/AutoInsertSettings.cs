/*
 * Holds XML-serialised switches and limits for automatic insertion. Field initialisers supply the
 * values for elements missing from a loaded file, and unmapped elements are kept in
 * __forwardCompatibleElements and written back on save.
 */
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings;

public class AutoInsertSettings
{
	public bool AutoScan = true;

	public bool AutoInsertTMPlugin = false;

	public bool InsertOnConfirm = true;

	public bool AutoInsertCopySource = false;

	public bool AutoInsertFurtherUntilGotoNext = false;

	public int AutoInsertTMLimit = 60;

	public bool AutoInsertMT = true;

	public bool AutoInsertFragment = true;

	public int AutoInsertFragmentLimit = 50;

	[XmlAnyElement]
	public System.Xml.XmlElement[] __forwardCompatibleElements;
}
