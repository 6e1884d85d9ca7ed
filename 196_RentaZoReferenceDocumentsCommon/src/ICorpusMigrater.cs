/*
 * Runs and cancels a corpus migration, raising MigrationStepChanged with each CorpusMigrationStep
 * and exposing progress and a final report.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public delegate void MigrationStepChangedDelegate(CorpusMigrationStep currentStep);

	public interface ICorpusMigrater : IDisposable
    {
		event MigrationStepChangedDelegate MigrationStepChanged;
		void Migrate();
        void Cancel();

        int CurrentProgress { get; }

        CorpusMigrationReport GetFinalReport();
    }
}
