/*
 * Holds one shared set of language-terminal test data, backed by an XML file in a fixed
 * development directory. The static constructor creates that directory if needed, fixes the file
 * path and builds a TestDataManager loaded with defaults. Delete and Reset both remove the file
 * and then rebuild the manager, differing only in whether it falls back to defaults or to empty
 * data. Each rebuild also replaces TestCallParameters with a fresh instance.
 */
using System.IO;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    public static class TestDataRepository
    {
        #region Fields

        /// <summary>
        /// Guards only the directory and file checks; initialize runs after the lock is released.
        /// </summary>
        private static object classSyncRoot = new object();

        public static TestCallParameters TestCallParameters { get; set; }

        private static string devDirectory = @"C:\ProgramData\RentaZo\Dev\";
        private static string devLTDb;

        private static TestDataManager testDataManager = null;

        #endregion Fields

        #region Constructors


        static TestDataRepository()
        {
            lock (classSyncRoot)
            {
                if (!Directory.Exists(devDirectory))
                {
                    Directory.CreateDirectory(devDirectory);
                }
            }

            // Must be set before initialize, because the manager is built with this path.
            devLTDb = Path.Combine(devDirectory, "LanguageTerminalTestData.xml");
            initialize(true);
        }

        #endregion Constructors

        #region Properties

        public static TestDataManager TestDataManager
        {
            get { return testDataManager; }
        }

        #endregion Properties

        #region Methods

        public static void Delete()
        {
            lock (classSyncRoot)
            {
                if (File.Exists(devLTDb))
                {
                    File.Delete(devLTDb);
                }
            }

            // After deletion the file is gone, so the manager starts empty rather than from
            // defaults.
            initialize(false);
        }

        public static void Reset()
        {
            lock (classSyncRoot)
            {
                if (File.Exists(devLTDb))
                {
                    File.Delete(devLTDb);
                }
            }

            initialize(true);
        }

        private static void initialize(bool areDefaultSettingsUsed = true)
        {
            TestCallParameters = new TestCallParameters();

            testDataManager = new TestDataManager(devLTDb);

            if (areDefaultSettingsUsed)
            {
                testDataManager.LoadFallbackToDefault();
            }
            else
            {
                testDataManager.LoadFallbackToEmpty();
            }
        }

        #endregion Methods
    }
}
