/*
 * Imports a file into a local translation memory. The base class runs the parse, and the overrides
 * here supply the build and maintenance sessions for the TM that TMFunctions.GetTM finds by
 * info.Guid. They also let the progress form be hidden once parser preprocessing ends.
 */
using System;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

public class LocalTMImporter : LocalTMImporterBase<IGuiContextProgressForm>
{
    public LocalTMImporter(TMGlobalInfo info, string fileToImport, TranslationMemory.Import.ITMParser tmParser) : base(info, fileToImport, tmParser)
    {
    }

    protected override void onParserPreprocessingFinished()
    {
        // GuiContext can be null when there is no progress form, and in that case nothing is made
        // hideable.
        if (GuiContext != null)
        {
            GuiContext.MakeProgressFormHideable();
        }
    }

    protected override IBuildSession CreateBuildSession()
    {
        return TMOperationsHelper.GetBuildSession(info.TMEngineType, info.Name, TMFunctions.GetTM(info.Guid), LifecycleManagedResourceTag.ImportExport);
    }

    protected override IMaintenanceSession CreateMaintenanceSession()
    {
        return TMOperationsHelper.GetMaintenanceSession(info.TMEngineType, info.Name, TMFunctions.GetTM(info.Guid), true);
    }
}
