namespace RentaZo.Common.Activation
{
    /// <summary>
    /// Function numbers that ActivationHandler.GetAuthCode checks (120's ContentSourceSettingsControl; the other parts
    /// pass the same number as 109: "ExactMatchWithContext is shown only when GetAuthCode(109) returns 1").
    /// </summary>
    public static class ActivationCode
    {
        public const int ExactMatchWithContext = 109;
    }
}
