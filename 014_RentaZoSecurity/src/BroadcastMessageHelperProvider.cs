/*
 * Holds one process-wide server helper and one client helper in static fields, stored by the Set
 * methods and read back by the Get methods.
 */
using System;

namespace RentaZo.Security
{
    public static class BroadcastMessageHelperProvider
    {
        private static IBroadcasetMessagesServerHelper _server;
        private static IBroadcastMessagesClientHelper _client;
    
        /// <summary>
        /// Returns null until SetServerHelper has run; the setters refuse null, so a stored helper
        /// can be replaced but never cleared.
        /// </summary>
        public static IBroadcasetMessagesServerHelper GetServerHelper()
        {
            return _server;
        }

        public static void SetServerHelper( IBroadcasetMessagesServerHelper server )
        {
            if ( null == server )
                throw new ArgumentNullException("server");
            _server = server; 
        }

        public static IBroadcastMessagesClientHelper GetClientHelper()
        {
            return _client;
        }

        public static void SetClientHelper(IBroadcastMessagesClientHelper client)
        {
            if (null == client)
                throw new ArgumentNullException("client");
            _client = client;
        }
    }
}
