/*
 * Listener kind that WcfTraceHelper.Init points at the daily messages log.
 */
namespace RentaZo.Security.WCF
{
	public class CustomXmlWriterTraceListenerForMsg : CustomXmlWriterTraceListener<CustomXmlWriterTraceListenerForMsg>
	{
		public CustomXmlWriterTraceListenerForMsg()
		{
		}
	}
}
