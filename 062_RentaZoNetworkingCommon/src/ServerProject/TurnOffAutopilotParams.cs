/*
 * Serializable parameter object that carries a server project guid and a TurnOffAutomation flag.
 * Both are readonly public fields set only by the constructor.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class TurnOffAutopilotParams
    {
        public readonly Guid ServerProjectGuid;
        public readonly bool TurnOffAutomation;
        public TurnOffAutopilotParams(Guid serverProjectGuid, bool turnOffAutomation)
        {
            ServerProjectGuid = serverProjectGuid;
            TurnOffAutomation = turnOffAutomation;
        }
    }
}
