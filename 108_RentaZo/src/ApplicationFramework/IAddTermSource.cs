/*
 * Exposes a secure session object and a settable quick-add-term success flag.
 */
namespace RentaZo.ApplicationFramework.Legacy
{
    public interface IAddTermSource
    {
        object QTermSecureSession { get; }
        bool QuickAddTermWasSuccessful { get; set; }
    }
}
