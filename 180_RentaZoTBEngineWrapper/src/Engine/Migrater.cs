// The members of the migrater that the part lacks (written from its callers): the legacy term base is converted in place by the C# engine.
using System;
using RentaZo.Common;
using RentaZo.NGTB.LegacyApi;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    public partial class Migrater
    {
        public unsafe Migrater(TBGlobalInfo info)
        {
            m_MigraterImpl = TBEngine.New<TBEngine.cMigrater>(info);
        }

        public unsafe void Migrate(SetMaxProgress setMaxProgress, StepProgress stepProgress, bool createBackup)
        {
            var info = (TBGlobalInfo)TBEngine.Get(m_MigraterImpl);
            setMaxProgress?.Invoke(1);
            TermBaseAdapter.MigrateInPlace(info.Directory ?? string.Empty);
            stepProgress?.Invoke();
        }
    }
}
