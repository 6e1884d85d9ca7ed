/*
 * Raising contract through which SlateDesktopCode reports its checked failures.
 */
namespace RentaZo.SlateDesktop
{
    interface IErrorFactory
    {
        void Raise(string resource, params object[] args);
    }
}
