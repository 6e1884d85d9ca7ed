/*
 * Holds one process-wide server address string in a static class, readable and writable from
 * anywhere.
 */
namespace RentaZo.Networking.Client
{
    public static class SAController 
    {
        /// <summary>
        /// Starts as null until some code assigns it.
        /// </summary>
        public static string ServerAddress;
    }
}
