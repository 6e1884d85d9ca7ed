namespace RentaZo.Networking.Common.MiroNex
{
    /// <summary>
    /// Names of feature flags found in <see cref="RentaZo.Common.Model.FeatureFlag.ItemName"/>.
    /// </summary>
    public class MiroNexFeatureFlagNames
    {
        /// <summary>
        /// The string is the stored flag name and must match the item name exactly, so renaming the
        /// constant is safe but changing the value breaks the lookup.
        /// </summary>
        public const string WebNextApi_SwaggerUIEnabled =
            "WebNextApiSwaggerUIEnabled";
    }
}
