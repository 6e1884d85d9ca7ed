/*
 * Turns local project data into requests for the remote project service and turns its replies back
 * into local types. Each public method asks ProxyFactoryProvider.ProjectService for a fresh proxy,
 * makes exactly one call inside a using block, and disposes the proxy before returning, so no
 * connection is shared between calls. Guids go out as strings, and local enums and data objects
 * are mapped to the generated service types by the private conversion helpers. Results come back
 * the opposite way. The class holds no state of its own, so its methods may be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Static facade; every service call goes through the factory provider, so swapping that
    /// factory changes which proxy all of these methods use.
    /// </summary>
    public static class ProjectServiceWrapper
    {
        /// <summary>
        /// Public because it is also reused by CreateProject and UploadPricing; a null local fee
        /// maps to null, so no flat fee object is sent.
        /// </summary>
        public static flatFee ConvertFlatFeeFromLocalFormat(LTFlatFee flatFee)
        {
            if (flatFee == null)
            {
                return null;
            }

            return new flatFee()
                       {
                           price = convertPriceFromLocalFormat(flatFee.Price), 
                           taskName = flatFee.TaskName ?? String.Empty
                       };
        }

        public static Guid CreateProject(LTProjectCreateInfo projectCreateInfo)
        {
            String result;
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                // Each optional reference (client, language pair, pricing strategy, subject)
                // becomes its Id as a string when set and null when not.
                result = proxy.create(new projectCreateInfo()
                                          {
                                              activity = convertActivityFromLocalFormat(projectCreateInfo.Activity),
                                              clientProjectId = projectCreateInfo.ClientProjectId,
                                              clientUUID = projectCreateInfo.Client != null ? projectCreateInfo.Client.Id.ToString() : null,
                                              deadline = projectCreateInfo.Deadline != null ? projectCreateInfo.Deadline.Value : default(DateTime),
                                              deadlineSpecified = projectCreateInfo.Deadline != null,
                                              flatFee = ConvertFlatFeeFromLocalFormat(projectCreateInfo.FlatFee),
                                              languagePairUUID = projectCreateInfo.LanguagePair != null ? projectCreateInfo.LanguagePair.Id.ToString() : null,
                                              name = projectCreateInfo.Name,
                                              pricingStrategyUUID = projectCreateInfo.PricingStrategy != null ? projectCreateInfo.PricingStrategy.Id.ToString() : null,
                                              subjectUUID = projectCreateInfo.Subject != null ? projectCreateInfo.Subject.Id.ToString() : null
                                          });
            }

            // The service returns the new project's id as text; new Guid throws if that text is
            // null or not in a GUID format.
            return new Guid(result);
        }

        public static void Delete(Guid connectedProjectId)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                proxy.delete(connectedProjectId.ToString());
            }
        }

        public static void Disconnect(Guid connectedProjectId)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                proxy.disconnect(connectedProjectId.ToString());
            }
        }

        public static bool DoesNameExist(String projectName)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                // Returning from inside the using block still disposes the proxy before the caller
                // receives the value.
                return proxy.projectNameExists(projectName);
            }
        }
        
        public static String DownloadAuthenticatedLink(ProjectLinks link, Guid projectId)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
               // Unlike the other Download methods, this one returns the service's string as is,
               // with no conversion.
               return proxy.getAuthenticatedProjectLink(convertLinkFromLocalFormat(link), projectId.ToString());
            }               
        }

        public static LTQuote DownloadQuote(Guid connectedProjectId)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                quote quoteResult = proxy.calculateQuote(connectedProjectId.ToString());

                // A null quote from the service yields null rather than an empty LTQuote, so
                // callers must check for it.
                if (quoteResult == null)
                {
                    return null;
                }

                return convertQuoteToLocalFormat(quoteResult);
            }
        }

        public static LTProjectStatus DownloadStatus(Guid connectedProjectId)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                // Any status the converter doesn't recognise comes back as NotStarted.
                return convertProjectStatusToLocalFormat(proxy.getProjectStatus(connectedProjectId.ToString()));
            }
        }

        public static void Rename(Guid connectedProjectId, String newName)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                proxy.renameProject(connectedProjectId.ToString(), newName);
            }
        }

        public static void Update(Guid connectedProjectId, LTProjectUpdateInfo updateInfo)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                // The update fields are filtered in convertUpdateInfoFromLocalFormat, where empty
                // ids and a default deadline are treated as not set.
                proxy.update(connectedProjectId.ToString(), convertUpdateInfoFromLocalFormat(updateInfo));
            }
        }

        public static void UploadActivity(Guid connectedProjectId, LTProjectActivities activity)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                proxy.setActivity(connectedProjectId.ToString(), convertActivityFromLocalFormat(activity));
            }
        }

        public static void UploadDocumentInfo(Guid connectedProjectId, String csFileId, Documents documentType)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                proxy.uploadDocument(connectedProjectId.ToString(), csFileId.ToString(), convertDocumentFromLocalFormat(documentType));
            }
        }

        public static void UploadPricing(Guid connectedProjectId, Guid? pricingStrategyId, LTFlatFee flatFee)
        {
            using (IProjectServiceProxy proxy = ProxyFactoryProvider.ProjectService.FactoryMethod())
            {
                flatFee ltFlatFee = ConvertFlatFeeFromLocalFormat(flatFee);

                // A null pricingStrategyId is sent as null; a set one is sent as its GUID string,
                // and a null flat fee is also sent as null.
                proxy.setPricing(connectedProjectId.ToString(), pricingStrategyId == null ? null : pricingStrategyId.ToString(), ltFlatFee);
            }
        }

        #region Conversion functions

        /// <summary>
        /// Only Review1 and Review2 are matched explicitly; Translation and any other value map to
        /// TRANSLATION.
        /// </summary>
        private static projectActivity convertActivityFromLocalFormat(LTProjectActivities activity)
        {
            switch (activity)
            {
                case LTProjectActivities.Review1:
                    return projectActivity.REVIEW1;
                case LTProjectActivities.Review2:
                    return projectActivity.REVIEW2;
                default:
                    return projectActivity.TRANSLATION;
            }
        }

        /// <summary>
        /// The inverse of convertActivityFromLocalFormat; any service activity other than the two
        /// reviews becomes Translation.
        /// </summary>
        private static LTProjectActivities convertActivityToLocalFormat(projectActivity ltActivity)
        {
            switch (ltActivity)
            {
                case projectActivity.REVIEW1:
                    return LTProjectActivities.Review1;
                case projectActivity.REVIEW2:
                    return LTProjectActivities.Review2;
                default:
                    return LTProjectActivities.Translation;
            }
        }

        /// <summary>
        /// Documents.Translation has no case of its own and reaches TRANSLATION through the default
        /// branch, as would any unlisted value.
        /// </summary>
        private static projectDocumentType convertDocumentFromLocalFormat(Documents documentType)
        {
            switch (documentType)
            {
                case Documents.Analysis:
                    return projectDocumentType.ANALYSIS;
                case Documents.Backup:
                    return projectDocumentType.BACKUP;
                case Documents.Bilingual:
                    return projectDocumentType.BILINGUAL;
                case Documents.Delivery:
                    return projectDocumentType.DELIVERY;
                case Documents.Source:
                    return projectDocumentType.SOURCE;
                default:
                    return projectDocumentType.TRANSLATION;
            }
        }

        /// <summary>
        /// A null array yields null, not an empty list; otherwise items keep their order, and each
        /// docId must parse as a GUID or the Guid constructor throws.
        /// </summary>
        private static List<LTQuote.LTDocument> convertDocumentsToLocalFormat(documentItem[] ltDocuments)
        {
            if (ltDocuments == null)
            {
                return null;
            }

            List<LTQuote.LTDocument> result = new List<LTQuote.LTDocument>();
            foreach (documentItem document in ltDocuments)
            {
                result.Add(new LTQuote.LTDocument()
                               {
                                   Count = document.count,
                                   Id = new Guid(document.docId),
                                   Name = document.docName,
                                   Price = document.price,
                                   WeightedCount = document.weightedCount
                               });
            }

            return result;
        }

        /// <summary>
        /// Used only for quotes; unlike the outbound direction, a null task name stays null here.
        /// </summary>
        private static LTFlatFee convertFlatFeeToLocalFormat(flatFee ltFlatFee)
        {
            if (ltFlatFee == null)
            {
                return null;
            }

            return new LTFlatFee()
                       {
                           Price = convertPriceToLocalFormat(ltFlatFee.price), 
                           TaskName = ltFlatFee.taskName
                       }; 
        }

        /// <summary>
        /// ProjectLinks.Tasks reaches TASKS through the default branch, so any other value also
        /// asks for the tasks link.
        /// </summary>
        private static projectLinkType convertLinkFromLocalFormat(ProjectLinks link)
        {
            switch (link)
            {
                case ProjectLinks.Files:
                    return projectLinkType.FILES;
                case ProjectLinks.History:
                    return projectLinkType.HISTORY;
                case ProjectLinks.PrintQuote:
                    return projectLinkType.PRINT_QUOTE;
                default:
                    return projectLinkType.TASKS;
            }
        }

        /// <summary>
        /// Amount and currency are copied field by field; a null local price stays null.
        /// </summary>
        private static price convertPriceFromLocalFormat(LTPrice price)
        {
            if (price == null)
            {
                return null;
            }

            return new price()
                       {
                           amount = price.Amount, 
                           currency = price.Currency
                       };
        }

        /// <summary>
        /// The currency is turned into text with ToString, so LTPrice always holds it as a string.
        /// </summary>
        private static LTPrice convertPriceToLocalFormat(price ltPrice)
        {
            if (ltPrice == null)
            {
                return null;
            }


            return new LTPrice()
                       {
                           Amount = ltPrice.amount, 
                           Currency = ltPrice.currency.ToString()
                       };
        }

        /// <summary>
        /// The summary's uuid is parsed into PricingStrategyId and throws if it isn't a valid GUID;
        /// the price and unit go through their own converters.
        /// </summary>
        private static LTQuote.LTPricingStrategySummary convertPricingStrategySummaryToLocalFormat(pricingStrategySummary ltPricingStrategySummary)
        {
            if (ltPricingStrategySummary == null)
            {
                return null;
            }

            return new LTQuote.LTPricingStrategySummary()
                       {
                           Description = ltPricingStrategySummary.description, 
                           Price = convertPriceToLocalFormat(ltPricingStrategySummary.price), 
                           PricingStrategyId = new Guid(ltPricingStrategySummary.uuid), 
                           Unit = convertUnitToLocalFormat(ltPricingStrategySummary.pricingUnit)
                       };
        }

        private static LTProjectStatus convertProjectStatusToLocalFormat(projectStatus ltProjectStatus)
        {
            // Only CLOSED, DELIVERED and IN_PROGRESS are matched; every other service status is
            // reported as NotStarted.
            switch (ltProjectStatus)
            {
                case projectStatus.CLOSED:
                    return LTProjectStatus.Closed;
                case projectStatus.DELIVERED:
                    return LTProjectStatus.Delivered;
                case projectStatus.IN_PROGRESS:
                    return LTProjectStatus.InProgress;
                default:
                    return LTProjectStatus.NotStarted;
            }
        }

        /// <summary>
        /// The totals are read from ltQuote.total, while nested documents, flat fee and pricing
        /// summary each convert to null when the service omits them.
        /// </summary>
        private static LTQuote convertQuoteToLocalFormat(quote ltQuote)
        {
            if (ltQuote == null)
            {
                return null;
            }

            LTQuote result = new LTQuote()
                                 {
                                     Activity = convertActivityToLocalFormat(ltQuote.activity), 
                                     Currency = ltQuote.currency.ToString(), 
                                     Documents = convertDocumentsToLocalFormat(ltQuote.documents), 
                                     FlatFee = convertFlatFeeToLocalFormat(ltQuote.flatFee), 
                                     PricingStrategySummary = convertPricingStrategySummaryToLocalFormat(ltQuote.pricingStrategy), 
                                     TotalCount = ltQuote.total.count,
                                     TotalPrice = ltQuote.total.price,
                                     TotalWeightedCount = ltQuote.total.weightedCount,
                                 };

            return result;
        }

        /// <summary>
        /// Only CHARACTER maps to Character; every other pricing unit is treated as Word.
        /// </summary>
        private static LTPricingStrategy.Units convertUnitToLocalFormat(pricingUnit ltPricingUnit)
        {
            if (ltPricingUnit == pricingUnit.CHARACTER)
            {
                return LTPricingStrategy.Units.Character;
            }

            return LTPricingStrategy.Units.Word;
        }

        /// <summary>
        /// The local object uses sentinel values instead of nulls: Guid.Empty for ClientId or
        /// SubjectId is sent as a null UUID. A Deadline equal to default(DateTime) sets
        /// deadlineSpecified to false, so that date isn't sent. For example, an update with only
        /// Name set sends the name, a null client UUID, a null subject UUID and no deadline.
        /// updateInfo itself must not be null.
        /// </summary>
        private static projectUpdateInfo convertUpdateInfoFromLocalFormat(LTProjectUpdateInfo updateInfo)
        {
            return new projectUpdateInfo()
                       {
                                clientProjectId = updateInfo.ClientProjectId,
                                clientUUID = updateInfo.ClientId == Guid.Empty  ? null : updateInfo.ClientId.ToString(),
                                deadline = updateInfo.Deadline,
                                deadlineSpecified = updateInfo.Deadline != default(DateTime),
                                name = updateInfo.Name,
                                subjectUUID = updateInfo.SubjectId == Guid.Empty ? null : updateInfo.SubjectId.ToString()
                       };
        }

        #endregion

        /// <summary>
        /// Local choice of project link, mapped by convertLinkFromLocalFormat to the service's
        /// projectLinkType.
        /// </summary>
        public enum ProjectLinks
        {
            Files,
            History,
            Tasks,
            PrintQuote
        }

        /// <summary>
        /// Local document kinds, mapped one to one by name onto projectDocumentType by
        /// convertDocumentFromLocalFormat.
        /// </summary>
        public enum Documents
        {
            Analysis,
            Backup,
            Bilingual,
            Delivery,
            Source,
            Translation
        }
    }
}
