namespace RentaZo.Project.Migration
{
	/// <summary>
	/// What the resource migraters (TMMigrater, TBMigrater, CorpusMigrater, LightResourceMigrater)
	/// call on the job running them: its log, its progress bars and its cancel flag. In no part;
	/// written from the members Migrator groups under this name.
	/// </summary>
	public interface IMigraterContext
	{
		bool Cancelled { get; }
		void WriteError(string text);
		void WriteWarning(string text);
		void WriteStatus(string text);
		void StepCurrentProgress();
		void StepCurrentProgressWithoutGlobal();
		void SetCurrentProgressWithoutGlobal(int value);
		void StepGlobalProgressInsideCurrent100Range(int offset);
		void SetMaxProgress(int value);
	}
}
