/*
 * Serializable pair of an on/off switch and a callback URL, both readonly and set only by the
 * constructor.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class WebServiceCallbackSettings
    {
        public readonly bool Enabled;
        public readonly string CallbackUrl;

        public WebServiceCallbackSettings(bool enabled, string callbackUrl)
        {
            this.Enabled = enabled;
            this.CallbackUrl = callbackUrl;
        }
    }
}
