/*
 * Four simulated project states, implicitly numbered from 0 (NotStarted) to 3 (Closed).
 */
namespace RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures
{
    public enum FakeProjectStates
    {
        NotStarted,
        InProgress,
        Delivered,
        Closed
    }
}
