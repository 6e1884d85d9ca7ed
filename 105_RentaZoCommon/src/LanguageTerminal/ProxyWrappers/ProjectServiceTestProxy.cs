/*
 * Simulates the project web service in memory for tests: each public method works on the projects
 * and pricing strategies of a shared test data set instead of calling a remote service. Every call
 * runs inside a wrapper from the call wrapper factory. That wrapper can add delays, simulate an
 * outage or throw a configured exception, and by default it serializes calls under one lock.
 * Quotes are computed from per-document counts, which uploadDocument fills by parsing an analysis
 * CSV. Dispose commits the changed data through the manager, so a caller must dispose the proxy
 * for its changes to be committed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using RentaZo.Common.LanguageTerminal.TestData;
using pricingStrategy = RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy;
using UserPricingUnit = RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingUnit;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class ProjectServiceTestProxy : IProjectServiceProxy
	{
        /// <summary>
        /// Without a factory, calls get default parameters: no waiting, no injected failure, and
        /// locking as each method requests.
        /// </summary>
        public ProjectServiceTestProxy(TestDataManager testDataManager, TestCallWrapperFactory testCallWrapperFactory = null)
		{
            this.testDataManager = testDataManager;
            this.testData = testDataManager.Data;
            this.testCallWrapperFactory = testCallWrapperFactory ?? new TestCallWrapperFactory();
		}

        /// <summary>
        /// Persists every change made through this proxy; the transactional factories reach this
        /// when they drop a cached instance.
        /// </summary>
        public void Dispose()
        {
            this.testDataManager.Commit();
        }

		public string getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID)
		{
            var result = string.Empty;
            // Locking is switched off for this call, so it does not wait on the shared call lock;
            // delays and injected failures still apply. The link returned is fixed and ignores
            // both arguments.
            using (this.testCallWrapperFactory.FactoryMethod(doLocking: false))
            {
                result = "https://www.project-portal.example/";
            }
            return result;
		}

		public string create(projectCreateInfo project)
		{
            // Names must be unique by exact, case-sensitive comparison, and a clash is reported as
            // a ProjectNameExistsException fault. A new project starts NOT_STARTED with an empty
            // document list, and its generated GUID string is the id that the other methods look
            // it up by.
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                // Project with same name already exists?
                if (this.testData.Projects.Any(p => p.Name == project.name))
                    throw new FaultException<ProjectNameExistsException>(new ProjectNameExistsException());

                // set up project
                var testProject = new TestData.TestData.Project
                {
                    Activity = project.activity,
                    ClientProjectId = project.clientProjectId,
                    ClientUUID = project.clientUUID,
                    Deadline = project.deadline,
                    Documents = new List<TestDocument>(),
                    FlatFee = project.flatFee,
                    LanguagePairUUID = project.languagePairUUID,
                    Name = project.name,
                    PricingStrategyUUID = project.pricingStrategyUUID,
                    Status = projectStatus.NOT_STARTED,
                    SubjectUUID = project.subjectUUID,
                    Uuid = Guid.NewGuid().ToString()
                };

                this.testData.Projects.Add(testProject);
                return testProject.Uuid;
            }
		}

		public quote calculateQuote(string projectUUID)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                // As in renameProject, setPricing, delete, getProjectStatus, setActivity, update
                // and disconnect, an unknown id raises a ProjectNotFoundException fault.
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                var documentItems = new documentItem[testProject.Documents.Count];

                // By pricing strategy
                long totalCount = 0;
                // A project whose strategy id matches a known strategy is priced per unit;
                // otherwise the quote falls back to the flat fee.
                var pricingStrategy = this.testData.PricingStrategies.FirstOrDefault(p => p.uuid == testProject.PricingStrategyUUID);
                if (pricingStrategy != null)
                {
                    // Any strategy unit other than CHARACTER is treated as WORD.
                    var pricingBase = pricingStrategy.priceUnit == UserPricingUnit.CHARACTER
                        ? pricingUnit.CHARACTER
                        : pricingUnit.WORD;

                    decimal totalPrice = 0;
                    decimal totalWeightedCount = 0;
                    for (var i = 0; i < testProject.Documents.Count; i++)
                    {
                        var doc = testProject.Documents[i];
                        // An item's price is its weighted count times the unit price. With a word
                        // strategy at 0.10 and a document of 1000 words weighted to 800, the item
                        // gets count 1000, weightedCount 800 and price 80.
                        if (pricingBase == pricingUnit.CHARACTER)
                            documentItems[i] = new documentItem
                            {
                                count = doc.CharacterCount,
                                docName = doc.Name,
                                docId = doc.Id.ToString(),
                                price = doc.WeightedCharacterCount*pricingStrategy.price.amount,
                                priceSpecified = true,
                                weightedCount = doc.WeightedCharacterCount,
                                weightedCountSpecified = true
                            };
                        else
                            documentItems[i] = new documentItem
                            {
                                count = doc.WordCount,
                                docName = doc.Name,
                                docId = doc.Id.ToString(),
                                price = doc.WeightedWordCount*pricingStrategy.price.amount,
                                priceSpecified = true,
                                weightedCount = doc.WeightedWordCount,
                                weightedCountSpecified = true
                            };

                        // Totals are plain sums over the items: two such documents give count
                        // 2000, weighted count 1600 and price 160.
                        totalCount += documentItems[i].count;
                        totalWeightedCount += documentItems[i].weightedCount;
                        totalPrice += documentItems[i].price;
                    }

                    // With no documents, the quote carries a null document list and zero totals;
                    // the currency is fixed to EUR here.
                    return this.buildQuoteFull(testProject.Activity, "EUR", pricingBase,
                        testProject.Documents.Count > 0 ? documentItems : null, pricingStrategy,
                        totalPrice, totalCount, totalWeightedCount);
                }

                // By flat fee
                for (var i = 0; i < testProject.Documents.Count; i++)
                    documentItems[i] = new documentItem {docId = testProject.Documents[i].Id.ToString(), docName = testProject.Documents[i].Name};


                // Flat-fee items carry only id and name. A project with no flat fee gets a total
                // of 0.
                return this.buildQuoteFlatFee(testProject.Activity, "EUR",
                    testProject.Documents.Count > 0 ? documentItems : null,
                    testProject.FlatFee == null ? 0 : testProject.FlatFee.price.amount);
            }
		}

		public void renameProject(string projectUUID, string newName)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                // Only the name changes; the rest of the project is left as it is.
                testProject.Name = newName;
            }
		}

		public bool projectNameExists(string name)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                // Uses the same exact, case-sensitive comparison as create.
                if (this.testData.Projects.Any(p => p.Name == name))
                    return true;
                return false;
            }
		}

		public void setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee)
		{
			using (this.testCallWrapperFactory.FactoryMethod())
			{
				var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
				if (testProject == null)
					throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
				// Both values are stored as given, so a null for either clears it. calculateQuote
				// uses the strategy whenever it matches a known one, whatever the flat fee holds.
				testProject.FlatFee = flatFee;
				testProject.PricingStrategyUUID = pricingStrategyUUID;
			}
		}

		public void delete(string projectUUID)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                // The project and its documents leave the test data; they are persisted only when
                // Dispose commits.
                this.testData.Projects.Remove(testProject);
            }
		}

		public void uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                // Content is read only when the application-level content service is file-system
                // based; otherwise the upload does nothing.
                var contentService = LTContentServiceProvider.GetContentService(CasSessionType.AppLevel) as FileSystemContentService;
                if (contentService == null)
                    return;

                // Only analysis uploads change the test data; any other document type is accepted
                // and ignored.
                if (type == projectDocumentType.ANALYSIS)
                    this.parseAnalysisFile(contentService, projectUUID, csFileUUID);
            }
		}

		public projectStatus getProjectStatus(string projectUUID)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                return testProject.Status;
            }
		}

		public void setActivity(string projectUUID, projectActivity activity)
		{
			using (this.testCallWrapperFactory.FactoryMethod())
			{
				var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
				if (testProject == null)
					throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
				testProject.Activity = activity;
			}
		}

		public void update(string projectUUID, projectUpdateInfo project)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                // A null field, or a deadline not marked as specified, keeps the stored value, so
                // callers send only what changes.
                testProject.ClientProjectId = project.clientProjectId ?? testProject.ClientProjectId;
                testProject.ClientUUID = project.clientUUID ?? testProject.ClientUUID;
                testProject.Deadline = project.deadlineSpecified ? project.deadline : testProject.Deadline;
                testProject.Name = project.name ?? testProject.Name;
                testProject.SubjectUUID = project.subjectUUID ?? testProject.SubjectUUID;
            }
		}

		public void disconnect(string projectUUID)
		{
            using (this.testCallWrapperFactory.FactoryMethod())
            {
                var testProject = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectUUID);
                if (testProject == null)
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                // Has the same effect as delete: the project is removed from the test data.
                this.testData.Projects.Remove(testProject);
            }
		}

		quote buildQuoteFlatFee(projectActivity projectActivity, string currency,
			documentItem[] documents, decimal totalPrice)
		{
			// A flat-fee total has no counts: count and weighted count are 0 and the weighted
			// count is marked unspecified. The flat fee repeats the total price with a fixed task
			// name.
			return new quote
			{
				activity = projectActivity,
				activitySpecified = true,
				currency = currency,
				documents = documents,
				flatFee = new flatFee
				{
					price = new price
					{
						amount = totalPrice,
						currency = currency
					},
					taskName = "Test task"
				},
				pricingStrategy = null,
				total = new quotingItem
				{
					price = totalPrice,
					priceSpecified = true,
					count = 0,
					weightedCount = 0,
					weightedCountSpecified = false
				}
			};
		}

		quote buildQuoteFull(projectActivity projectActivity, string currency, pricingUnit pricingBase,
			documentItem[] documents, pricingStrategy pricingStrategy, decimal totalPrice, long totalCount,
			decimal totalWeightedCount)
		{
			// Echoes the strategy's unit price and id with the unit used for the items, alongside
			// the summed totals.
			return new quote
			{
				activity = projectActivity,
				activitySpecified = true,
				currency = currency,
				documents = documents,
				flatFee = null,
				pricingStrategy = new pricingStrategySummary
				{
					price = new price
					{
						amount = pricingStrategy.price.amount,
						currency = currency
					},
					description = "A price offer sample from test service",
					pricingUnit = pricingBase,
					pricingUnitSpecified = true,
					uuid = pricingStrategy.uuid
				},
				total = new quotingItem
				{
					price = totalPrice,
					priceSpecified = true,
					count = totalCount,
					weightedCount = totalWeightedCount,
					weightedCountSpecified = true
				}
			};
		}

		void parseAnalysisFile(FileSystemContentService contentService, string projectId, string contentUri)
		{
			// Check specs exist
			var projectToUpdate = this.testData.Projects.FirstOrDefault(p => p.Uuid == projectId);
			// Both early returns leave the uploaded content undeleted and the documents unchanged.
			if (projectToUpdate == null)
				return;
			var pricingStrategy =
                this.testData.PricingStrategies.FirstOrDefault(p => p.uuid == projectToUpdate.PricingStrategyUUID);
			if (pricingStrategy == null)
				return;

			// Read analysis file content
			string fileCont;
			// The whole file is read into memory before parsing, and the stream is closed before
			// the content is deleted.
			using (var contentStream = contentService.RetrieveContent(contentUri))
			using (var contentReader = new StreamReader(contentStream))
				fileCont = contentReader.ReadToEnd();

			// Parse it
			var parser = new AnalysisCsvParser(new Dictionary<string, decimal>
			{
				{"50-74", pricingStrategy.fuzzyband.b50_74/100m},
				{"75-84", pricingStrategy.fuzzyband.b75_84/100m},
				{"85-94", pricingStrategy.fuzzyband.b85_94/100m},
				{"95-99", pricingStrategy.fuzzyband.b95_99/100m},
				{"Context", pricingStrategy.fuzzyband.contextMatch/100m},
				{"Exact", pricingStrategy.fuzzyband.exactMatch/100m},
				{"NoMatch", pricingStrategy.fuzzyband.noMatch/100m},
				{"Repetition", pricingStrategy.fuzzyband.repetition/100m},
				{"XTranslated", pricingStrategy.fuzzyband.XTranslated/100m},
			});
			var documents = parser.ParseCsv(fileCont);
			// A null parse result keeps the earlier documents. The content is deleted afterwards
			// in either case, but not if reading or parsing throws.
			if (documents != null)
				projectToUpdate.Documents = documents;

			// Cleanup
			contentService.DeleteContent(contentUri);
		}

        /// <summary>
        /// Shared by all calls of this proxy; every call wrapper it makes gets the same parameters.
        /// </summary>
        private TestCallWrapperFactory testCallWrapperFactory;
        /// <summary>
        /// Every public method reads and changes this data set; it reaches storage only through the
        /// manager's Commit in Dispose.
        /// </summary>
        private TestData.TestData testData;
        private TestDataManager testDataManager;
		private static object classSyncRoot = new object();
	}
}
