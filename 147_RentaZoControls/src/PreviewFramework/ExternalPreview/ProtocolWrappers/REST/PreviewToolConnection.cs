/*
 * Pairs a fixed Guid key with a callback flag that starts false and becomes true when
 * OnCallbackBecomesAvailable is called; nothing in the class sets it back to false.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    class PreviewToolConnection
    {
        private readonly Guid connectionKey;
		private bool callbackIsAlive;

        public Guid ConnectionKey { get { return connectionKey; } }
        public bool CallbackIsAlive { get { return callbackIsAlive; } }

        public PreviewToolConnection(Guid connectionKey)
        {
            this.connectionKey = connectionKey;
        }

        public void OnCallbackBecomesAvailable()
        {
            this.callbackIsAlive = true;
        }
    }
}
