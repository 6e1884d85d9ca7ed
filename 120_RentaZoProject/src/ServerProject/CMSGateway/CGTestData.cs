/*
 * Builds a fixed set of six sample orders, each holding its own list of translation jobs, and
 * returns them as a new array on every call. CreateTestData passes each order's jobs to
 * CreateProject through a params array, and each job comes from CreateTranslationJob. The class
 * keeps no state, so calls don't affect one another. Within every order the id and name are the
 * same string. Each job gets a new random connection id and a UTC timestamp when it is built, so
 * two calls return the same ids, names and languages but different connection ids and LastAction
 * values.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.CMSGateway;
// The older CGProject (id, name, date, jobs) is the current order of a connection.
using CGProject = RentaZo.Networking.Common.CMSGateway.CGOrder;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// The class has no fields, so each call builds fresh objects and nothing is cached or shared
    /// between callers.
    /// </summary>
    public static class CGTestData
    {
        /// <summary>
        /// Returns an array, so every order and job, with its Guid and timestamp, exists once this
        /// method returns, not later when the result is enumerated. The orders hold 8, 9, 7, 16, 15
        /// and 7 jobs, 62 in all. Each job either has no status or is Completed or Delivered.
        /// </summary>
        public static IEnumerable<CGProject> CreateTestData()
        {
            // C# evaluates arguments left to right, so within each order the jobs are built in
            // listed order and their LastAction values never decrease down the list. Enumeration
            // returns the orders in the order written here.
            return new[]
            {
                CreateProject("Batch #1", "Batch #1", new DateTime(2019, 7, 17),
                    CreateTranslationJob(1443, "Job-1443", "ger", "hun", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(1444, "Job-1444", "ger", "hun"),
                    CreateTranslationJob(1445, "Job-1445", "ger", "hun"),
                    CreateTranslationJob(1446, "Job-1446", "ger", "hun", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(1453, "Job-1453", "ger", "eng", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(1454, "Job-1454", "ger", "eng"),
                    CreateTranslationJob(1455, "Job-1455", "ger", "eng"),
                    CreateTranslationJob(1456, "Job-1456", "ger", "eng", CGTranslationJobStatus.Delivered)),
                CreateProject("Batch #2", "Batch #2", new DateTime(2018, 9, 19),
                    CreateTranslationJob(1543, "Job-1543", "ger", "baq", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(1544, "Job-1544", "ger", "baq"),
                    CreateTranslationJob(1545, "Job-1545", "ger", "baq"),
                    CreateTranslationJob(1546, "Job-1546", "ger", "baq", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(1553, "Job-1553", "ger", "hun"),
                    CreateTranslationJob(1554, "Job-1554", "ger", "hun"),
                    CreateTranslationJob(1555, "Job-1555", "ger", "hun"),
                    CreateTranslationJob(1556, "Job-1556", "ger", "hun", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(1557, "Job-1557", "ger", "hun", CGTranslationJobStatus.Delivered)),
                CreateProject("Batch #3", "Batch #3", new DateTime(2015, 10, 20),
                    CreateTranslationJob(1643, "Job-1643", "ger", "asm", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(1646, "Job-1646", "ger", "asm", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(1653, "Job-1653", "ger", "ger", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(1654, "Job-1654", "ger", "ger"),
                    CreateTranslationJob(1655, "Job-1655", "ger", "ger"),
                    CreateTranslationJob(1656, "Job-1656", "ger", "hun"),
                    CreateTranslationJob(1657, "Job-1657", "ger", "hun", CGTranslationJobStatus.Delivered)),

                CreateProject("Butcher #1", "Butcher #1", new DateTime(2029, 7, 27),
                    CreateTranslationJob(2443, "Yoda_2443", "ger", "hun", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2444, "Yoda_2444", "ger", "hun"),
                    CreateTranslationJob(2445, "Yoda_2445", "ger", "hun"),
                    CreateTranslationJob(2446, "Yoda_2446", "ger", "hun", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(2443, "Yoda_2447", "ger", "hun", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2444, "Yoda_2448", "ger", "hun"),
                    CreateTranslationJob(2445, "Yoda_2449", "ger", "hun"),
                    CreateTranslationJob(2446, "Yoda_2441", "ger", "hun"),
                    CreateTranslationJob(2443, "Yoda_2442", "ger", "hun"),
                    CreateTranslationJob(2444, "Yoda_2440", "ger", "hun"),
                    CreateTranslationJob(2445, "Yoda_2445", "ger", "hun"),
                    CreateTranslationJob(2446, "Yoda_2446", "ger", "hun"),
                    CreateTranslationJob(2453, "Yoda_2453", "ger", "eng", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2454, "Yoda_2454", "ger", "eng"),
                    CreateTranslationJob(2455, "Yoda_2455", "ger", "eng"),
                    CreateTranslationJob(2456, "Yoda_2456", "ger", "eng", CGTranslationJobStatus.Delivered)),
                CreateProject("Butcher #2", "Butcher #2", new DateTime(2028, 9, 29),
                    CreateTranslationJob(2543, "Yoda_2543", "asm", "baq", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2544, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2540, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2541, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2542, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2547, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2548, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2549, "Yoda_2544", "asm", "baq"),
                    CreateTranslationJob(2545, "Yoda_2545", "asm", "baq"),
                    CreateTranslationJob(2546, "Yoda_2546", "asm", "baq", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(2553, "Yoda_2553", "asm", "hun"),
                    CreateTranslationJob(2554, "Yoda_2554", "asm", "hun"),
                    CreateTranslationJob(2555, "Yoda_2555", "asm", "hun"),
                    CreateTranslationJob(2556, "Yoda_2556", "asm", "hun", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(2557, "Yoda_2557", "asm", "hun", CGTranslationJobStatus.Delivered)),
                CreateProject("Butcher #3", "Butcher #3", new DateTime(2025, 10, 20),
                    CreateTranslationJob(2643, "Yoda_2643", "baq", "asm", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2646, "Yoda_2646", "baq", "asm", CGTranslationJobStatus.Delivered),
                    CreateTranslationJob(2653, "Yoda_2653", "baq", "ger", CGTranslationJobStatus.Completed),
                    CreateTranslationJob(2654, "Yoda_2654", "baq", "ger"),
                    CreateTranslationJob(2655, "Yoda_2655", "baq", "ger"),
                    CreateTranslationJob(2656, "Yoda_2656", "baq", "hun"),
                    CreateTranslationJob(2657, "Yoda_2657", "baq", "hun", CGTranslationJobStatus.Delivered))
            };
        }

        /// <summary>
        /// The params array becomes TranslationJobs as it is, with no copy and no check. A call
        /// with no jobs would store an empty array, not null, because the compiler builds an empty
        /// params array in that case. The date becomes Deadline; nothing converts or checks its
        /// Kind.
        /// </summary>
        private static CGProject CreateProject(string id, string name, DateTime date, params CGTranslationJob[] jobs)
        {
            // The object initializer only sets the four properties named here, so every other
            // property of the order keeps its default value.
            return new CGProject { OrderId = id, Name = name, Deadline = date, TranslationJobs = jobs };
        }

        /// <summary>
        /// Omitting status gives default(CGTranslationJobStatus), the enum member with value zero,
        /// so every job written without a status argument takes that value rather than Completed or
        /// Delivered.
        /// </summary>
        private static CGTranslationJob CreateTranslationJob(int jobId, string name, string sourceLanguage, string targetLanguage,
            CGTranslationJobStatus status = default(CGTranslationJobStatus))
        {
            // ConnectionId comes from Guid.NewGuid for each job, so it differs from job to job
            // whatever id and name are passed in. FileType is always "xliff". LastAction is
            // DateTime.UtcNow read at construction, so its Kind is Utc. Example: Batch #1 gets
            // eight jobs, each with its own Guid, and timestamps taken in the same order as the
            // jobs are listed.
            return new CGTranslationJob { ConnectionId = Guid.NewGuid(), TranslationJobId = jobId, Name = name, SourceLang = sourceLanguage, TargetLang = targetLanguage, FileType = "xliff", Status = status, LastAction = DateTime.UtcNow };
        }
    }
}
