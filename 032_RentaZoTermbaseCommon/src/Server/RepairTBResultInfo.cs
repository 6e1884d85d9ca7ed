// Missing from the first commit (no part holds it): the result of the server job IServerTermbaseManager.BeginRepairTB starts. No built caller reads its members;
// AppInitializer (214) registers it as a known job result of the server job manager.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class RepairTBResultInfo
    {
    }
}
