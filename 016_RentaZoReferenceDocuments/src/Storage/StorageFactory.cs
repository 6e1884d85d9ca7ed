/*
 * Gives each way of getting a StorageService for a corpus path its own entry point, and each entry
 * point picks one StorageService.CreateMode.
 */
namespace RentaZo.ReferenceDocuments.Storage
{
	internal class StorageFactory
	{
		public static StorageService CreateStorage(string corpusPath)
			=> new StorageService(corpusPath, StorageService.CreateMode.CreateNew);

		public static StorageService OpenStorage(string corpusPath)
			=> new StorageService(corpusPath, StorageService.CreateMode.OpenExisting);

		public static StorageService OpenMigrationTarget(string corpusPath)
		{
			// The static create step runs first, so the service is only ever constructed in
			// OpenMigrationTarget mode after that step has run for the path.
			StorageService.CreateMigrationTarget(corpusPath);
			return new StorageService(corpusPath, StorageService.CreateMode.OpenMigrationTarget);
		}

		public static void FinalizeMigrationTarget(string corpusPath)
			=> StorageService.FinalizeMigrationTarget(corpusPath);
	}
}
