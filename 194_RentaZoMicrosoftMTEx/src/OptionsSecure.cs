namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// Secure half of the plug-in settings, holding only the subscription key.
    /// </summary>
    public class OptionsSecure
    {
        /// <summary>
        /// We use a secure persistence scheme with this: the subscription key is not serialized as part of OptionsGeneral, but in OptionsSecure.
        /// </summary>
        public string SubscriptionKey;
    }
}
