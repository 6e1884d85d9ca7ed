/*
 * Holds the settings that call wrappers read to add delays, simulate an outage or throw a chosen
 * exception.
 */
using System.ServiceModel;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    public class TestCallParameters
    {
        public bool DoRandomWaiting;
        public int WaitSpecified;
        public bool IsServiceUnavailable;
        public TestCallException CallException;
    }
}
