/*
 * Throws an MTException for a resource key. Both the host-localized text and the English text are
 * formatted with the same arguments, and no inner exception is attached.
 */
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    internal class ErrorFactory : IErrorFactory
    {
        public ErrorFactory()
        {
        }

        public void Raise(string resourceKey, params object[] args)
        {
            throw new MTException(string.Format(LocalizationHelper.Instance.GetResourceString(resourceKey), args),
                    string.Format(LocalizationHelper.Instance.GetEnglishResourceString(resourceKey), args), null);
        }
    }
}
