/*
 * Translates between the application's LT types and the ProjectServiceV3 proxy types, and offers
 * project operations as static calls. Each public operation gets an app-level proxy from
 * ProxyFactoryProvider.ProjectService, turns Guid ids into strings and local objects into server
 * objects, makes one remote call and converts any result back. When the factory reports
 * UseSingleProxyInstance, the using statement receives null, so the shared proxy stays open for
 * later calls; otherwise the proxy is disposed when the call returns or throws. The private
 * converters turn null into null and map unlisted enum values to a fixed default.
 */
using System;
using RentaZo.Common.LanguageTerminal.Data;
using System.Collections.Generic;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Each call opens its own app-level proxy in a using block, so the channel is disposed after
    /// that call. No connection is kept between calls, except inside a ProxyConstructionTransaction:
    /// there the calls share the factory's proxy, which the transaction disposes at its end.
    /// </summary>
    public static class ProjectServiceWrapper
    {
        /// <summary>
        /// Null input gives null, so a missing flat fee passes straight through to the server.
        /// Otherwise the nested price is converted as well.
        /// </summary>
        public static flatFee ConvertFlatFeeFromLocalFormat( LTFlatFee flatFee )
        {
            if ( flatFee == null )
            {
                return null;
            }
            else
            {
                return new global::RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.flatFee { price = convertPriceFromLocalFormat( flatFee.Price ), taskName = flatFee.TaskName };
            }
        }

        public static Guid CreateProject( LTProjectCreateInfo projectCreateInfo )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            // A using statement on null is legal in C# and disposes nothing, which is how a shared
            // single proxy escapes disposal here. The proxy variable is still used for the call in
            // either case.
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                // Absent client, language pair, pricing strategy or subject becomes a null UUID
                // string. The deadline needs both fields: with Deadline null, deadline is the
                // default DateTime and deadlineSpecified is false, so XmlSerializer leaves the
                // deadline out of the request.
                global::RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectCreateInfo createInfoForServer = new global::RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectCreateInfo
                {
                    activity = convertActivityFromLocalFormat( projectCreateInfo.Activity ),
                    clientProjectId = projectCreateInfo.ClientProjectId,
                    clientUUID = projectCreateInfo.Client == null ? null : projectCreateInfo.Client.Id.ToString(),
                    deadline = projectCreateInfo.Deadline ?? new DateTime(),
                    deadlineSpecified = projectCreateInfo.Deadline != null,
                    flatFee = ConvertFlatFeeFromLocalFormat( projectCreateInfo.FlatFee ),
                    languagePairUUID = projectCreateInfo.LanguagePair == null ? null : projectCreateInfo.LanguagePair.Id.ToString(),
                    name = projectCreateInfo.Name,
                    pricingStrategyUUID = projectCreateInfo.PricingStrategy == null ? null : projectCreateInfo.PricingStrategy.Id.ToString(),
                    subjectUUID = projectCreateInfo.Subject == null ? null : projectCreateInfo.Subject.Id.ToString()
                };
                // The server returns the new project's id as a string. new Guid throws
                // FormatException if the string is not a GUID and ArgumentNullException if it is
                // null.
                var uuidStr = proxy.create( createInfoForServer );
                return new Guid( uuidStr );
            }
        }

        public static void Delete(Guid connectedProjectId)
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod(CasSessionType.AppLevel);
            using (ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy)
            {
                // The id goes out in Guid's default hyphenated string format, the same format
                // every other operation here uses.
                proxy.delete(connectedProjectId.ToString());
            }
        }

        public static void Disconnect( Guid connectedProjectId )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                // Same flow as Delete, but calls the proxy's disconnect operation.
                proxy.disconnect( connectedProjectId.ToString() );
            }
        }

        public static LTQuote DownloadQuote( Guid connectedProjectId )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                var ltQuote = proxy.calculateQuote( connectedProjectId.ToString() );

                // A null quote from the service is passed on as null, not as an empty LTQuote.
                if ( ltQuote == null )
                {
                    return null;
                }
                else
                {
                    return convertQuoteToLocalFormat( ltQuote );
                }
            }
        }

        public static LTProjectStatus DownloadStatus( Guid connectedProjectId )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                // projectStatus is an enum, so no null check is needed; any value other than the
                // three listed becomes NotStarted.
                return convertProjectStatusToLocalFormat( proxy.getProjectStatus( connectedProjectId.ToString() ) );
            }
        }

        public static void Rename(Guid connectedProjectId, string newName)
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                proxy.renameProject( connectedProjectId.ToString(), newName );
            }
        }

        public static void UploadActivity( Guid connectedProjectId, LTProjectActivities activity )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                // Any local activity other than Review1 or Review2 goes out as TRANSLATION.
                proxy.setActivity( connectedProjectId.ToString(), convertActivityFromLocalFormat( activity ) );
            }
        }

        public static void UploadPricing( Guid connectedProjectId, Guid? pricingStrategyId, LTFlatFee flatFee )
        {
            var proxy = ProxyFactoryProvider.ProjectService.FactoryMethod( CasSessionType.AppLevel );
            using ( ProxyFactoryProvider.ProjectService.UseSingleProxyInstance ? null : proxy )
            {
                var ltFlatFee = ConvertFlatFeeFromLocalFormat( flatFee );
                // The explicit null test matters: ToString on a Guid? without a value does not
                // return null. A missing strategy therefore reaches setPricing as a null string.
                var psIdStr = ( pricingStrategyId == null ) ? null : pricingStrategyId.ToString();
                proxy.setPricing( connectedProjectId.ToString(), psIdStr, ltFlatFee );
            }
        }


        private static projectActivity convertActivityFromLocalFormat(LTProjectActivities activity)
        {
            // Only Review1 and Review2 have their own mapping; Translation and any other value
            // fall to TRANSLATION.
            switch (activity)
            {
                case LTProjectActivities.Review1: return projectActivity.REVIEW1;
                case LTProjectActivities.Review2: return projectActivity.REVIEW2;
                default: return projectActivity.TRANSLATION;
            }
        }

        private static LTProjectActivities convertActivityToLocalFormat( projectActivity ltActivity )
        {
            // Mirrors convertActivityFromLocalFormat: every server activity besides REVIEW1 and
            // REVIEW2 reads as Translation.
            switch ( ltActivity )
            {
                case projectActivity.REVIEW1: return LTProjectActivities.Review1;
                case projectActivity.REVIEW2: return LTProjectActivities.Review2;
                default: return LTProjectActivities.Translation;
            }
        }

        /// <summary>
        /// A null array gives null and an empty array gives an empty list. Server order is kept.
        /// Each docId must be a GUID string, because a bad one makes new Guid throw and aborts the
        /// whole quote conversion.
        /// </summary>
        private static List<LTQuote.LTDocument> convertDocumentsToLocalFormat( documentItem[] ltDocuments )
        {
            if ( ltDocuments == null )
            {
                return null;
            }
            else
            {
                var result = new List<LTQuote.LTDocument>();

                foreach ( var ltDocument in ltDocuments )
                {
                    result.Add( new LTQuote.LTDocument
                                {
                                    Count = ltDocument.count,
                                    Id = new Guid( ltDocument.docId ),
                                    Name = ltDocument.docName,
                                    Price = ltDocument.price,
                                    WeightedCount = ltDocument.weightedCount
                                } );
                }

                return result;
            }
        }

        private static LTFlatFee convertFlatFeeToLocalFormat( flatFee ltFlatFee )
        {
            if ( ltFlatFee == null )
            {
                return null;
            }
            else
            {
                return new LTFlatFee { Price = convertPriceToLocalFormat( ltFlatFee.price ), TaskName = ltFlatFee.taskName };
            }
        }

        /// <summary>
        /// Used through ConvertFlatFeeFromLocalFormat; a null price stays null inside a non-null
        /// flat fee.
        /// </summary>
        private static price convertPriceFromLocalFormat( LTPrice price )
        {
            if ( price == null )
            {
                return null;
            }
            else
            {
                return new global::RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.price { amount = price.Amount, currency = price.Currency };
            }
        }

        private static LTPrice convertPriceToLocalFormat( price ltPrice )
        {
            if ( ltPrice == null )
            {
                return null;
            }
            else
            {
                return new LTPrice { Amount = ltPrice.amount, Currency = ltPrice.currency.ToString() };
            }
        }

        private static LTQuote.LTPricingStrategySummary convertPricingStrategySummaryToLocalFormat( pricingStrategySummary ltPricingStrategySummary )
        {
            if ( ltPricingStrategySummary == null )
            {
                return null;
            }
            else
            {
                // uuid must be a GUID string or new Guid throws. The pricing unit goes through
                // convertUnitToLocalFormat, where anything but CHARACTER counts as Word.
                return new LTQuote.LTPricingStrategySummary
                    {
                        Description = ltPricingStrategySummary.description,
                        Price = convertPriceToLocalFormat( ltPricingStrategySummary.price ),
                        PricingStrategyId = new Guid( ltPricingStrategySummary.uuid ),
                        Unit = convertUnitToLocalFormat( ltPricingStrategySummary.pricingUnit )
                    };
            }
        }

        private static LTProjectStatus convertProjectStatusToLocalFormat( projectStatus ltProjectStatus )
        {
            // Only CLOSED, DELIVERED and IN_PROGRESS are matched; every other status falls through
            // to NotStarted.
            switch ( ltProjectStatus )
            {
                case projectStatus.CLOSED: return LTProjectStatus.Closed;
                case projectStatus.DELIVERED: return LTProjectStatus.Delivered;
                case projectStatus.IN_PROGRESS: return LTProjectStatus.InProgress;
                default: return LTProjectStatus.NotStarted;
            }
        }

        private static LTQuote convertQuoteToLocalFormat( quote ltQuote )
        {
            if ( ltQuote == null )
            {
                return null;
            }
            else
            {
                // Count, price and weighted count come from the quote's total member. Documents,
                // flat fee and pricing strategy summary may each be null after their converters
                // run.
                var result = new LTQuote
                {
                    Activity = convertActivityToLocalFormat( ltQuote.activity ),
                    Currency = ltQuote.currency.ToString(),
                    Documents = convertDocumentsToLocalFormat( ltQuote.documents ),
                    FlatFee = convertFlatFeeToLocalFormat( ltQuote.flatFee ),
                    PricingStrategySummary = convertPricingStrategySummaryToLocalFormat( ltQuote.pricingStrategy ),
                    TotalCount = ltQuote.total.count,
                    TotalPrice = ltQuote.total.price,
                    TotalWeightedCount = ltQuote.total.weightedCount
                };

                return result;
            }
        }

        private static LTPricingStrategy.Units convertUnitToLocalFormat( pricingUnit ltPricingUnit )
        {
            // Only CHARACTER has its own case; every other pricing unit becomes Word.
            switch ( ltPricingUnit )
            {
                case pricingUnit.CHARACTER: return LTPricingStrategy.Units.Character;
                default: return LTPricingStrategy.Units.Word;
            }
        }
    }
}
