/*
 * Keeps the base address passed to its constructor in a private field.
 */
using RentaZo.MTInterfaces;

namespace RentaZo.SymeTia
{
    class RestClient
    {
        private object baseUrl;

        public RestClient(object baseUrl)
        {
            this.baseUrl = baseUrl;
        }
    }
}
