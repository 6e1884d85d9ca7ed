/*
 * Serializable parameter object that carries a single server project guid, fixed at construction
 * in a readonly public field.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class TurnOffAutomationParams
    {
        public readonly Guid ServerProjectGuid;
        public TurnOffAutomationParams(Guid serverProjectGuid)
        {
            ServerProjectGuid = serverProjectGuid;
        }
    }
}
