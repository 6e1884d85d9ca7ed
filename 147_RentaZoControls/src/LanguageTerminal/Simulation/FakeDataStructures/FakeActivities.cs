/*
 * Three simulated activities with implicit values: Translation 0, Review1 1, Review2 2.
 */
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
    public enum FakeActivities
    {
        Translation,
        Review1,
        Review2
    }
}
