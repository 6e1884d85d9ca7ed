namespace RentaZo.Common.Activation
{
    /// <summary>The answer of GetAuthCode that authorizes a function (every caller compares it with 1).</summary>
    public static class FeatureAuthorization
    {
        public const int Enabled = 1;
    }
}
