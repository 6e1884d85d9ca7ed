/*
 * Declares an event handler signature taking a sender and an IUnknownObtainedEventArgs.
 */
namespace RentaZo.Controls
{
    public delegate void IUnknownObtainedEventHandler(object sender, IUnknownObtainedEventArgs args);
}
