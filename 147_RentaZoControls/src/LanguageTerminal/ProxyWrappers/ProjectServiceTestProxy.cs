/*
 * Simulates the project service against an in-memory test data set so the control can run without
 * a live server. The constructor takes the data object from a data manager, and every public call
 * edits that object's project list directly. Lookups match on project UUID and raise the same
 * fault types a real service would for an unknown project or a duplicate name. Quotes are computed
 * from the documents an analysis upload attached, priced by the project's pricing strategy or,
 * without one, by its flat fee. Edits only reach the manager's storage when Dispose calls Save, so
 * a caller should dispose the proxy after a session of changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.LanguageTerminal.Simulation;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using System.IO;
using System.ServiceModel;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Project service proxy which provides test/simulated data for RentaZo
    /// </summary>
    public class ProjectServiceTestProxy : IProjectServiceProxy, IDisposable
    {
        /// <summary>
        /// instance variable which supplies service call wrappers
        /// </summary>
        private FakeCallWrapperFactory testCallWrapperFactory;

        /// <summary>
        /// Object which holds the test data
        /// </summary>
        private Simulation.FakeData testData;

        /// <summary>
        /// Data manager which can load/save the testdata
        /// </summary>
        private Simulation.FakeDataManager testDataManager;

        /// <summary>
        /// Initializes the proxy
        /// </summary>
        /// <param name="testDataManager">data manager containing test data</param>
        /// <param name="testCallWrapperFactory">wrapperfactory for service calls (if null a default one is created - ok)</param>
        public ProjectServiceTestProxy(Simulation.FakeDataManager testDataManager, FakeCallWrapperFactory testCallWrapperFactory = null)
        {
            // The manager is kept so Dispose can save through it later; a null manager fails on
            // the next line with a NullReferenceException.
            this.testDataManager = testDataManager;
            // The data object is read once here, and every method below reads and edits this same
            // instance rather than asking the manager again.
            this.testData = testDataManager.Data;
            // When no factory is given, a default FakeCallWrapperFactory is built, so every method
            // can open its call wrapper without a null check.
            this.testCallWrapperFactory = testCallWrapperFactory ?? new FakeCallWrapperFactory();
        }

        /// <summary>
        /// Saves the test data
        /// </summary>
        public void Dispose()
        {
            // Save is the only point where the in-memory edits made by the methods below are
            // handed back to the manager.
            this.testDataManager.Save();
        }

        /// <summary>
        /// Returns the same fixed portal address whatever link type or project UUID is passed, and
        /// never checks that the project exists.
        /// </summary>
        public string getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID)
        {
            // This is the only call here that passes false to the wrapper factory; every other
            // wrapped call passes true.
            using (this.testCallWrapperFactory.FactoryMethod(false))
            {
                return "https://www.portal.example/";
            }
        }

        /// <summary>
        /// Adds a new project built from the create info and returns its freshly generated UUID
        /// string.
        /// </summary>
        public string create(projectCreateInfo project)
        {
            // The returned wrapper object is disposed when the block ends, whether the method
            // returns or throws.
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                //if there is already a project by the same name
                if (this.testData.Projects.Any((p) => { return p.Name == project.name; }))
                {
                    // The name check uses plain string equality, so names that differ only in
                    // letter case are not treated as duplicates.
                    throw new FaultException<ProjectNameExistsException>(new ProjectNameExistsException());
                }
                // A new project always starts as NotStarted with an empty document list; documents
                // only appear later through an analysis upload.
                FakeProject newProject = new FakeProject()
                {
                    Activity = this.convertToFakeActivity(project.activity),
                    ClientProjectId = project.clientProjectId,
                    ClientUUID = project.clientUUID,
                    Deadline = project.deadline,
                    Documents = new List<FakeDocument>(0),
                    FlatFee = this.convertToFakeFlatFee(project.flatFee),
                    LanguagePairUUID = project.languagePairUUID,
                    Name = project.name,
                    PricingStrategyUUID = project.pricingStrategyUUID,
                    Status = FakeProjectStates.NotStarted,
                    SubjectUUID = project.subjectUUID,
                    Uuid = Guid.NewGuid().ToString()
                };
                // The project is added in memory only and is stored on disk only after a later
                // Save in Dispose.
                this.testData.Projects.Add(newProject);
                // The UUID comes from Guid.NewGuid, so two creates never share an id even when
                // their other fields are the same.
                return newProject.Uuid;
            }
        }

        /// <summary>
        /// helper function to convert to FakeFlatFee
        /// </summary>
        /// <param name="flatFee">flat fee data to convert</param>
        /// <returns>coverted data</returns>
        private FakeFlatFee convertToFakeFlatFee(flatFee flatFee)
        {
            // A missing fee stays null, and calculateQuote then prices the project at zero if it
            // also has no pricing strategy.
            if (flatFee == null)
            {
                return null;
            }

            FakeFlatFee ff = new FakeFlatFee()
            {
                TaskName = flatFee.taskName
            };
            // A fee without a price keeps its task name but leaves Price unset, which the quote
            // code treats as an amount of zero.
            if (flatFee.price != null)
            {
                ff.Price = new FakePrice()
                {
                    Amount = flatFee.price.amount,
                    Currency = flatFee.price.currency
                };
            }
            return ff;
        }

        public quote calculateQuote(string projectUUID)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                // A lookup by UUID that matches nothing yields null, and the code reports that as
                // ProjectNotFoundException.
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                // The array has one slot per document, so index i below lines up with
                // project.Documents[i] in both branches.
                var documents = new documentItem[project.Documents.Count];
                // The count total is a long because it adds up whole word or character counts over
                // all documents.
                long totalCount = 0;
                // new Guid throws on a badly formed PricingStrategyUUID; a project without a
                // strategy id finds no strategy and goes on to the flat-fee branch.
                var priceStrategy = this.testData.PricingStrategies.FirstOrDefault((p) => { return (project.PricingStrategyUUID != null && p.Id == new Guid(project.PricingStrategyUUID)); });
                if (priceStrategy != null)
                {
                    // Any unit other than Word is priced per character.
                    pricingUnit fromPricingUnit = priceStrategy.Unit == LTPricingStrategy.Units.Word ? pricingUnit.WORD : pricingUnit.CHARACTER;
                    decimal totalPrice = 0M;
                    decimal totalWeightedCount = 0.0M;
                    for (int i = 0; i < project.Documents.Count; ++i)
                    {
                        FakeDocument d = project.Documents[i];
                        // Per-document price is the weighted count times the unit price; for
                        // example 150 weighted words at a unit price of 0.10 give a price of 15.0.
                        if (fromPricingUnit == pricingUnit.CHARACTER)
                        {
                            documents[i] = new documentItem()
                            {
                                count = d.CharacterCount,
                                docName = d.Name,
                                docId = d.Id.ToString(),
                                price = d.WeightedCharacterCount * priceStrategy.UnitPrice,
                                priceSpecified = true,
                                weightedCount = d.WeightedCharacterCount,
                                weightedCountSpecified = true
                            };
                        }
                        else
                        {
                            // In the word branch, count, weighted count and price all come from
                            // the word fields of the document.
                            documents[i] = new documentItem()
                            {
                                count = d.WordCount,
                                docName = d.Name,
                                docId = d.Id.ToString(),
                                price = d.WeightedWordCount * priceStrategy.UnitPrice,
                                priceSpecified = true,
                                weightedCount = d.WeightedWordCount,
                                weightedCountSpecified = true
                            };
                        }
                        // The totals are summed from the items just built, so they always agree
                        // with the per-document lines in the quote.
                        totalCount += documents[i].count;
                        totalWeightedCount += documents[i].weightedCount;
                        totalPrice += documents[i].price;
                    }
                    // With no documents the quote carries null instead of an empty array, and the
                    // totals stay at zero; the currency is always EUR.
                    return this.buildQuoteFull(project.Activity, "EUR", fromPricingUnit, project.Documents.Count > 0 ? documents : null, priceStrategy, totalPrice, totalCount, totalWeightedCount);
                }
                else
                {
                    // In this branch each item gets only an id and a name, with no counts or
                    // prices.
                    for (int i = 0; i < project.Documents.Count; ++i)
                    {
                        //not too much to fill in when price strategy is not set...
                        documents[i] = new documentItem()
                        {
                            docId = project.Documents[i].Id.ToString(),
                            docName = project.Documents[i].Name
                        };
                    }
                    // A fee that is present but has a null Price is quoted as zero, the same as
                    // no fee at all.
                    return this.buildQuoteFlatFee(project.Activity, "EUR", project.Documents.Count > 0 ? documents : null,
                        project.FlatFee == null || project.FlatFee.Price == null ? 0M : project.FlatFee.Price.Amount);
                }
            }
        }

        /// <summary>
        /// Changes only the stored name, with no duplicate check, so a rename can give two projects
        /// the same name, unlike create.
        /// </summary>
        public void renameProject(string projectUUID, string newName)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                project.Name = newName;
            }
        }

        /// <summary>
        /// Uses the same exact, case-sensitive name match as the duplicate check in create.
        /// </summary>
        public bool projectNameExists(string name)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                if (this.testData.Projects.Any((p) => { return p.Name == name; }))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike the other methods, this one runs outside any call wrapper and only looks up the
        /// project and replaces its pricing fields.
        /// </summary>
        public void setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee)
        {
            var project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
            if (project == null)
            {
                throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
            }
            // Both fields are overwritten on every call, so passing a null fee clears an earlier
            // fee rather than keeping it.
            project.FlatFee = this.convertToFakeFlatFee(flatFee);
            // The strategy id is stored as given; calculateQuote later parses it with new Guid,
            // which throws if the text is not a well-formed GUID.
            project.PricingStrategyUUID = pricingStrategyUUID;
        }

        /// <summary>
        /// Removes the project and its documents from the in-memory list; an unknown UUID raises
        /// ProjectNotFoundException instead of being ignored.
        /// </summary>
        public void delete(string projectUUID)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                this.testData.Projects.Remove(project);                
            }
        }

        /// <summary>
        /// The content UUID names an item in the file-system content service and is only used when
        /// the upload type is ANALYSIS.
        /// </summary>
        public void uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                // A new content service instance is created on every upload rather than shared
                // across calls.
                FileSystemContentService csFileService = new FileSystemContentService();
                if (csFileService == null) return ;
                // in case of upload is analysis, then read the corresponding csv file and populate analysis
                if (type == projectDocumentType.ANALYSIS)
                {
                    // Parsing replaces the project's documents with the analyzed rows and then
                    // deletes the uploaded content.
                    this.parseAnalysisFile(csFileService, project, csFileUUID);
                }
                else if (type == projectDocumentType.DELIVERY)
                {
                    // A delivery upload only moves the project to Delivered; any other upload type
                    // changes nothing once the project is found.
                    project.Status = FakeProjectStates.Delivered;
                }
            }
        }

        public projectStatus getProjectStatus(string projectUUID)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                var project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                else
                {
                    // Fake states other than Closed, Delivered and InProgress are reported as
                    // NOT_STARTED.
                    return this.convertToLTStatus(project.Status);
                }
            }
        }

        public void setActivity(string projectUUID, projectActivity activity)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                // Activities other than the two review values are stored as Translation.
                project.Activity = this.convertToFakeActivity(activity);
            }
        }

        public void update(string projectUUID, projectUpdateInfo project)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject p = this.testData.Projects.FirstOrDefault((pr) => { return pr.Uuid == projectUUID; });
                if (p == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                // Each field is replaced only when the update info supplies it; a null string
                // keeps the stored value, so these fields can never be cleared through update.
                p.ClientProjectId = project.clientProjectId == null ? p.ClientProjectId : project.clientProjectId;
                p.ClientUUID = project.clientUUID == null ? p.ClientUUID : project.clientUUID;
                // A deadline carries no null, so the deadlineSpecified flag decides instead: with
                // the flag false the old deadline stays, even if a deadline value was set.
                p.Deadline = !project.deadlineSpecified ? p.Deadline : project.deadline;
                // Unlike create, the new name is not checked against other projects.
                p.Name = project.name == null ? p.Name : project.name;
                p.SubjectUUID = project.subjectUUID == null ? p.SubjectUUID : project.subjectUUID;
            }
        }

        /// <summary>
        /// Removes the project from the list in the same way delete does, raising the same fault
        /// for an unknown UUID.
        /// </summary>
        public void disconnect(string projectUUID)
        {
            using (this.testCallWrapperFactory.FactoryMethod(true))
            {
                FakeProject project = this.testData.Projects.FirstOrDefault((p) => { return p.Uuid == projectUUID; });
                if (project == null)
                {
                    throw new FaultException<ProjectNotFoundException>(new ProjectNotFoundException());
                }
                this.testData.Projects.Remove(project);
            }
        }

        /// <summary>
        /// helper function for building a simulated flatfee quote object
        /// </summary>
        /// <param name="projectActivity">LT activity</param>
        /// <param name="currency">currency to use</param>
        /// <param name="documents">file items</param>
        /// <param name="totalPrice">total price</param>
        /// <returns>quote object</returns>
        private quote buildQuoteFlatFee(FakeActivities projectActivity, string currency, documentItem[] documents, decimal totalPrice)
        {
            // Both the flat fee price and the total price get the same amount, the count stays 0,
            // and the weighted count is marked as not specified.
            return new quote()
            {
                activity = this.convertToLTActivity(projectActivity),
                activitySpecified = true,
                currency = currency,
                documents = documents,
                flatFee = new flatFee()
                {
                    price = new price()
                    {
                        amount = totalPrice,
                        currency = currency
                    },
                    taskName = "Test task"
                },
                pricingStrategy = null,
                total = new quotingItem()
                {
                    price = totalPrice,
                    priceSpecified = true,
                    count = 0,
                    weightedCount = 0M,
                    weightedCountSpecified = false
                }
            };
        }
        /// <summary>
        /// helper function for building a simulated full quote object
        /// </summary>
        /// <param name="projectActivity">LT activity</param>
        /// <param name="currency">currency to use</param>
        /// <param name="pricingBase">character/word count basis</param>
        /// <param name="documents">file items</param>
        /// <param name="pricingStrategy">pricing strategy in use</param>
        /// <param name="totalPrice">total price for documents in pricing made by pricing strategy</param>
        /// <param name="totalCount">total count for documents in pricing made by pricing strategy</param>
        /// <param name="totalWeightedCount">total weighted count for documents in pricing made by pricing strategy</param>
        /// <returns>quote object</returns>
        private quote buildQuoteFull(FakeActivities projectActivity, string currency, pricingUnit pricingBase, documentItem[] documents,
            LTPricingStrategy pricingStrategy, decimal totalPrice, long totalCount, decimal totalWeightedCount)
        {
            // The unit price from the strategy is reported beside the totals, and the strategy's
            // id is sent back as its UUID string.
            return new quote()
            {
                activity = this.convertToLTActivity(projectActivity),
                activitySpecified = true,
                currency = currency,
                documents = documents,
                flatFee = null,
                pricingStrategy = new pricingStrategySummary()
                {
                    price = new price()
                    {
                        amount = pricingStrategy.UnitPrice,
                        currency = currency
                    },
                    description = "A price offer sample from test service",
                    pricingUnit = pricingBase,
                    pricingUnitSpecified = true,
                    uuid = pricingStrategy.Id.ToString()
                },
                total = new quotingItem()
                {
                    price = totalPrice,
                    priceSpecified = true,
                    count = totalCount,
                    weightedCount = totalWeightedCount,
                    weightedCountSpecified = true
                }
            };
        }

        /// <summary>
        /// converts a list of FakeDocument loaded from AnalyzedDocument
        /// </summary>
        /// <param name="fakeDocuments">analyzed documents to convert</param>
        /// <returns>converted documents</returns>
        private List<FakeDocument> convertAnalyzedDocuments(List<AnalysisCsvParser.AnalyzedDocument> fakeDocuments)
        {
            // A new list is built, so the analyzed rows are copied field by field and the project
            // does not hold the parser's own objects.
            List<FakeDocument> converted = new List<FakeDocument>();
            // An empty analysis gives an empty list, which leaves the project with no documents.
            foreach (var doc in fakeDocuments)
            {
                converted.Add(new FakeDocument()
                {
                    CharacterCount = doc.CharacterCount,
                    Id = doc.Id,
                    Name = doc.Name,
                    WeightedCharacterCount = doc.WeightedCharacterCount,
                    WeightedWordCount = doc.WeightedWordCount,
                    WordCount = doc.WordCount
                });
            }
            return converted;
        }

        /// <summary>
        /// step to parse the analysis csv
        /// </summary>
        /// <param name="contentService">content service holding the analysis</param>
        /// <param name="projectToUpdate">project receiving the analyzed documents</param>
        /// <param name="contentUri">identifier of the analysis content</param>
        private void parseAnalysisFile(FileSystemContentService contentService, FakeProject projectToUpdate, string contentUri)
        {

            // find corresponding pricing strategy to fetch the weights
            var pricingStrategy = this.testData.PricingStrategies.FirstOrDefault((ps) => { return ps.Id == new Guid(projectToUpdate.PricingStrategyUUID); });

            // no real pricing strategy found. This should not happen, actually, as if you have not selected any 
            // pricing strategy, upload analysis button is disabled
            if (pricingStrategy == null) return;

            // The whole content is read into one string before parsing, and both the stream and
            // the reader are closed by the using blocks.
            string content;

            // read the data from the file service
            using (var readStream = contentService.RetrieveContent(contentUri))
            using (StreamReader reader = new StreamReader(readStream))
            {
                // The reader uses StreamReader's default encoding detection.
                content = reader.ReadToEnd();
            }

            // Strategy weights are read as percentages and turned into fractions, so a stored
            // weight of 50 becomes 0.5 for the parser.
            var csvParser = new AnalysisCsvParser(pricingStrategy.Weights.ToDictionary((k) => k.Key, v => Convert.ToDecimal(v.Value) / 100));
            // convert file/row to fake document
            var fakeDocuments = csvParser.ParseCsv(content);

            // assign to project
            if (fakeDocuments != null)
            {
                // Documents are replaced, not appended, so a second analysis upload overwrites the
                // first; a null parse result leaves the old documents in place.
                projectToUpdate.Documents = this.convertAnalyzedDocuments(fakeDocuments);
            }

            // delete the content. succeeded or not, we do not need the content anymore.
            contentService.DeleteContent(contentUri);
        }

        /// <summary>
        /// Converts to Fake activity
        /// </summary>
        /// <param name="activity">activity to convert</param>
        /// <returns>converted value</returns>
        private FakeActivities convertToFakeActivity(projectActivity activity)
        {
            // REVIEW1 and REVIEW2 map to their own fake values, and every other activity falls
            // back to Translation.
            switch (activity)
            {
                case projectActivity.REVIEW1:
                    return FakeActivities.Review1;
                case projectActivity.REVIEW2:
                    return FakeActivities.Review2;
                default:
                    return FakeActivities.Translation;
            }
        }


        /// <summary>
        /// Converts to LT activity value.
        /// </summary>
        /// <param name="activity">activity to convert</param>
        /// <returns>converted value</returns>
        private projectActivity convertToLTActivity(FakeActivities activity)
        {
            // The inverse of convertToFakeActivity for the three fake values, so a round trip
            // keeps Review1, Review2 and Translation.
            switch (activity)
            {
                case FakeActivities.Review1:
                    return projectActivity.REVIEW1;
                case FakeActivities.Review2:
                    return projectActivity.REVIEW2;
                default:
                    return projectActivity.TRANSLATION;
            }
        }

        /// <summary>
        /// Converts to LT status value
        /// </summary>
        /// <param name="status">status to convert</param>
        /// <returns>converted value</returns>
        private projectStatus convertToLTStatus(FakeProjectStates status)
        {
            // NotStarted, along with any value not listed, maps to NOT_STARTED.
            switch (status)
            {
                case FakeProjectStates.Closed:
                    return projectStatus.CLOSED;
                case FakeProjectStates.Delivered:
                    return projectStatus.DELIVERED;
                case FakeProjectStates.InProgress:
                    return projectStatus.IN_PROGRESS;
                default:
                    return projectStatus.NOT_STARTED;
            }
        }

        /// <summary>
        /// Class synchronization root
        /// </summary>
        private static object classSyncRoot = new object();
    }
}
