/*
 * Keeps one process-wide FakeDataManager backed by LanguageTerminalFakeData.xml in a Dev folder
 * under the program data directory. The static constructor creates that folder when needed and
 * loads the data with default seeding. Delete and Reset both remove the file and rebuild the
 * manager: Delete reloads with an empty fallback and Reset with a seeded one. Each rebuild also
 * replaces TestCallParameters with a fresh instance.
 */
using RentaZo.Common.LanguageTerminal.Simulation;
using RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures;
using System.IO;
namespace RentaZo.Controls.LanguageTerminal.Simulation
{
	public static class FakeDataRepository
	{
		private static object classSyncRoot;
		private static string devDirectory;
		private static string devLTDb;
		private static FakeDataManager testDataManager;


		static FakeDataRepository()
		{
			classSyncRoot = new object();

			devDirectory = Path.Combine( PathHelper.ProgramDataDir, "Dev" );

			lock ( classSyncRoot )
			{
				if ( !Directory.Exists( devDirectory ) )
				{
					Directory.CreateDirectory( devDirectory );
				}
			}

			devLTDb = Path.Combine( devDirectory, "LanguageTerminalFakeData.xml" );

			initialize();
		}

		public static FakeCallParameters TestCallParameters
		{
			get;
			
			set;
		}

		public static FakeDataManager TestDataManager
		{
			get
			{
				return testDataManager;
			}
		}

		public static void Delete()
		{
			lock ( classSyncRoot )
			{
				if ( File.Exists( devLTDb ) )
				{
					File.Delete( devLTDb );
				}
			}
			// The file is already gone, so whatever Load yields is replaced by an empty FakeData
			// whenever it comes back null.
			initialize( false );
		}

		public static void Reset()
		{
			lock ( classSyncRoot )
			{
				if ( File.Exists( devLTDb ) )
				{
					File.Delete( devLTDb );
				}
			}
			initialize( true );
		}

		/// <summary>
		/// The default of true is what gives the static constructor its seeded data. Each call
		/// creates a new manager, so references taken earlier from TestDataManager keep the old
		/// instance.
		/// </summary>
		private static void initialize( bool areDefaultSettingsUsed = true )
		{
			TestCallParameters = new FakeCallParameters();

			testDataManager = new FakeDataManager( devLTDb );
			if (areDefaultSettingsUsed)
			{
				testDataManager.LoadFallbackToDefault();
			}
			else
			{
				testDataManager.LoadFallbackToEmpty();
			}
		}
	}
}
