/*
 * Declares the handler signature for events that pass a sender and MessageEventArgs.
 */
namespace RentaZo.Common
{
	public delegate void MessageEvent(object sender, MessageEventArgs args);
}
