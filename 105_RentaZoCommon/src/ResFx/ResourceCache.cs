/*
 * Declares an empty class whose only constructor takes no arguments and sets nothing.
 */
using RentaZo.Common;

namespace RentaZo.Common.ResFx
{
    class ResourceCache
    {
        public ResourceCache()
        {
        }
    }
}
