/*
 * Four combinations of whether penalty points and severity levels are used.
 */
namespace RentaZo.TranslationEnvironment.LQA
{
    public enum LQAMode
    {
        NoPenaltyPointsNoSeverityLevels,
        OnlyPenaltyPoints,
        OnlySeverityLevels,
        PenaltyPointsAndSeverityLevels
    }
}
