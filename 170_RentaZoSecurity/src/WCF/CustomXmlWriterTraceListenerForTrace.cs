/*
 * Listener kind that WcfTraceHelper.Init points at the daily trace log.
 */
namespace RentaZo.Security.WCF
{
	public class CustomXmlWriterTraceListenerForTrace : CustomXmlWriterTraceListener<CustomXmlWriterTraceListenerForTrace>
	{

	}
}
