/*
 * Gives callers static, one-shot access to the user service: each public method asks
 * ProxyFactoryProvider.UserService for a new proxy, makes one call and disposes that proxy before
 * returning, so no channel is shared between calls. Download methods turn the service's generated
 * types into the local LT data types through the private convert helpers, and pass a null array on
 * as null. Upload methods build the generated type from a local object, send it, and write the
 * returned id back into that object when it had none. Link requests translate UserLinks and
 * LinkParam into the service's link value and parameter array.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Used for calling the LT User service methods
    /// </summary>
	public static class UserServiceWrapper
	{
		public enum UserLinks
		{
			Index,
			Login,
			Profile,
			PricingStrategy,
			Project,
			Storage,
			Vendor,
			// 120's RestSelectOnlineBackupControl: the user's online backups page (no link of its own: the index page)
			MyRentaZoBackups,
			// 120's LTPricingStrategyControlView: the pricing strategy's reference materials (no link of its own: the index page)
			ReferenceMaterials
		}

		/// <summary>
		/// One name/value pair of a link request, copied field by field into a generated linkParam
		/// by convertLinkParametersFromLocalFormat.
		/// </summary>
		public struct LinkParamItem
		{
			public string Name;
			public string Value;
			public LinkParamItem(string key, string value)
			{
				Name = key;
				Value = value;
			}
		}

		public class LinkParam
		{
			/// <summary>
			/// Keeps insertion order and allows duplicate names; both survive unchanged into the
			/// array sent to the service.
			/// </summary>
			public List<LinkParamItem> Parameters = new List<LinkParamItem>();

			public void Add(string key, string value)
			{
				Parameters.Add(new LinkParamItem(key, value));
			}
		}

		/// <summary>
		/// When parameters is omitted, the service receives a null array, while a LinkParam with no
		/// items becomes a zero-length array.
		/// </summary>
		public static string DownloadAuthenticatedLink(UserLinks link, LinkParam parameters = null)
		{
			// The using block disposes the proxy even when the service call throws, so a failed
			// request still releases its channel.
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.getAuthenticatedLink(convertLinkFromLocalFormat(link), 
					convertLinkParametersFromLocalFormat(parameters));
			}
		}

		public static List<LTClient> DownloadClients()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				client[] ltClients = proxy.getClients();
				// A null reply stays null, while an empty array yields an empty list, so callers
				// must tell the two apart.
				if (ltClients == null)
				{
					return null;
				}

				// new Guid throws if any uuid is null or not in GUID format, and the whole
				// download then fails rather than skipping that one client.
				return ltClients.Select(c => new LTClient(new Guid(c.uuid), c.name)).ToList();
			}
		}

		public static string [] DownloadCurrencies()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.getCurrencyCodes();
			}
		}

		public static List<LTLanguagePair> DownloadLanguagePairs()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				languagePair[] ltLanguagePairs = proxy.getLanguagePairs();
				if (ltLanguagePairs == null)
				{
					return null;
				}

				// Positional mapping: the LTLanguagePair constructor takes id, experience, source,
				// target and the native-target flag in that order. The nested language pair in
				// convertPricingStrategyToLocalFormat uses the same order.
				return ltLanguagePairs.Select(l => 
					new LTLanguagePair(new Guid(l.uuid), 
					l.experience, 
					l.sourceLanguage, 
					l.targetLanguage, 
					l.nativeTarget)).ToList();
			}
		}

		public static string [] DownloadLanguages()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.getLanguages();
			}
		}

		public static List<LTPricingStrategy> DownloadPricingStrategies()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				pricingStrategy[] strategies = proxy.getPricingStrategies();
				if (strategies == null)
				{
					return null;
				}
				// Each strategy goes through the same converter as DownloadPricingStrategy, so
				// nested nulls get the same defaults in both downloads.
				return strategies.Select(s => convertPricingStrategyToLocalFormat(s)).ToList();
			}
		}

		public static LTPricingStrategy DownloadPricingStrategy(Guid id)
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				// The id is sent as Guid's default ToString text: 32 hex digits in hyphenated
				// groups.
				pricingStrategy ltPricingStrategy = proxy.getPricingStrategy(id.ToString());
				if (ltPricingStrategy == null)
				{
					return null;
				}
				return convertPricingStrategyToLocalFormat(ltPricingStrategy);
			}
		}

		public static long DownloadQuota()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.getQuota();
			}
		}

		public static LTUserRoles DownloadRole()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return convertRoleToLocalRole(proxy.getRole());
			}
		}

		public static List<LTSubject> DownloadSubjects()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				subject[] subjects = proxy.getSubjects();
				if (subjects == null)
				{
					return null;
				}

				return subjects.Select(s => new LTSubject(new Guid(s.uuid), s.value)).ToList();
			}
		}

		public static string DownloadUsername()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.getUsername();
			}
		}

		public static string Hello()
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				return proxy.hello();
			}
		}

		/// <summary>
		/// Changes the argument: when client.Id is Guid.Empty, the client is sent with a null uuid
		/// and the returned id is parsed into client.Id. A non-empty Id is sent as the uuid and
		/// kept, whatever string the service returns.
		/// </summary>
		public static void UploadClient(LTClient client)
		{
			Proxies.UserServiceV3.client ltClient = new Proxies.UserServiceV3.client()
			{
				name = client.Name,
				uuid = client.Id == Guid.Empty ? null : client.Id.ToString()
			};

			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				string id = proxy.addClient(ltClient);
				if (client.Id == Guid.Empty)
				{
					// Parsing happens only after the service call has returned, so a reply that is
					// null or not a GUID throws here even though the add request already
					// completed.
					client.Id = new Guid(id);
				}
			}
		}

		/// <summary>
		/// Same pattern as UploadClient: an empty Id becomes a null uuid and is then filled from
		/// the reply, while an Id that is already set is sent and kept.
		/// </summary>
		public static void UploadLanguagePair(LTLanguagePair languagePair)
		{
			Proxies.UserServiceV3.languagePair ltLanguagePair = new Proxies.UserServiceV3.languagePair()
			{
				experience = languagePair.Experience,
				nativeTarget = languagePair.IsTargetNative,
				sourceLanguage = languagePair.SourceLanguage,
				targetLanguage = languagePair.TargetLanguage,
				uuid = languagePair.Id == Guid.Empty ? null : languagePair.Id.ToString()
			};

			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				string id = proxy.addLanguagePair(ltLanguagePair);
				if (languagePair.Id == Guid.Empty)
				{
					languagePair.Id = new Guid(id);
				}
			}
		}

		/// <summary>
		/// Same pattern as UploadClient, with only the uuid and the text value sent.
		/// </summary>
		public static void UploadSubject(LTSubject subject)
		{
			Proxies.UserServiceV3.subject ltSubject = new Proxies.UserServiceV3.subject()
			{
				uuid = subject.Id == Guid.Empty ? null : subject.Id.ToString(),
				value = subject.Value
			};

			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				string id = proxy.addSubject(ltSubject);
				if (subject.Id == Guid.Empty)
				{
					subject.Id = new Guid(id);
				}
			}
		}

		/// <summary>
		/// The value is passed to the service on a new proxy and nothing of it is kept locally.
		/// </summary>
		public static void UploadTgt(string tgt)
		{
			using (var proxy = ProxyFactoryProvider.UserService.FactoryMethod())
			{
				proxy.setTGT(tgt);
			}
		}

		/// <summary>
		/// Five service activities map by name, and any other value falls to the default and
		/// becomes Any.
		/// </summary>
		private static LTPricingStrategy.Activities convertActivityToLocalFormat(pricingStrategyActivity ltActivity)
		{
			switch (ltActivity)
			{
				case pricingStrategyActivity.REVIEW:
					return LTPricingStrategy.Activities.Review;
				case pricingStrategyActivity.REVIEW_1:
					return LTPricingStrategy.Activities.Review1;
				case pricingStrategyActivity.REVIEW_2:
					return LTPricingStrategy.Activities.Review2;
				case pricingStrategyActivity.TRANSLATION:
					return LTPricingStrategy.Activities.Translation;
				case pricingStrategyActivity.TRANSLATION_AND_REVIEW:
					return LTPricingStrategy.Activities.TranslationAndReview;
				default:
					return LTPricingStrategy.Activities.Any;
			}
		}

		private static LTAnalysisSettings convertAnalysisSettingsToLocalFormat(analysisOptions ltAnalysisSettings)
		{
			if (ltAnalysisSettings == null)
			{
				return null;
			}

			return new LTAnalysisSettings()
			{
				Homogeneity = ltAnalysisSettings.homogenity,
				IncludeLockedRows = ltAnalysisSettings.includeLockedRows,
				IncludeSpacesInCharacterCounts = ltAnalysisSettings.includeSpacesInCharacterCount,
				TagCharWeight = Convert.ToDouble(ltAnalysisSettings.tagWeightCharacters),
				TagWordWeight = Convert.ToDouble(ltAnalysisSettings.tagWeightWords),
			};
		}

		/// <summary>
		/// Flattens the fuzzy band into nine keyed entries in a fixed order: four numeric bands
		/// from "50_74" to "95_99", then Context, Exact, NoMatch, Repetition and XTranslated. The
		/// keys are literal strings, so code that reads Weights must use exactly these spellings.
		/// </summary>
		private static List<LTAnalysisWeight> convertAnalysisWeightsToLocalFormat(fuzzyBand ltAnalysisWeights)
		{
			if (ltAnalysisWeights == null)
			{
				return null;
			}

			return new List<LTAnalysisWeight>(new LTAnalysisWeight[]
			{
				new LTAnalysisWeight () { Key = "50_74", Value = ltAnalysisWeights.b50_74 },
				new LTAnalysisWeight () { Key = "75_84", Value = ltAnalysisWeights.b75_84 },
				new LTAnalysisWeight () { Key = "85_94", Value = ltAnalysisWeights.b85_94 },
				new LTAnalysisWeight () { Key = "95_99", Value = ltAnalysisWeights.b95_99 },
				new LTAnalysisWeight () { Key = "Context", Value = ltAnalysisWeights.contextMatch },
				new LTAnalysisWeight () { Key = "Exact", Value = ltAnalysisWeights.exactMatch },
				new LTAnalysisWeight () { Key = "NoMatch", Value = ltAnalysisWeights.noMatch },
				new LTAnalysisWeight () { Key = "Repetition", Value = ltAnalysisWeights.repetition },
				new LTAnalysisWeight () { Key = "XTranslated", Value = ltAnalysisWeights.XTranslated }
			});
		}

		/// <summary>
		/// Every case is listed explicitly, and the default sends any unmatched value, including
		/// MyRentaZoBackups and ReferenceMaterials, as index.
		/// </summary>
		private static authenticatedLink convertLinkFromLocalFormat(UserLinks link)
		{
			switch (link)
			{
				case UserLinks.Index:
					return authenticatedLink.index;
				case UserLinks.Login:
					return authenticatedLink.login;
				case UserLinks.PricingStrategy:
					return authenticatedLink.pricingStrategy;
				case UserLinks.Profile:
					return authenticatedLink.profile;
				case UserLinks.Project:
					return authenticatedLink.project;
				case UserLinks.Storage:
					return authenticatedLink.storage;
				case UserLinks.Vendor:
					return authenticatedLink.vendor;
				default:
					return authenticatedLink.index;
			}
		}

		private static linkParam[] convertLinkParametersFromLocalFormat(LinkParam parameters)
		{
			if (parameters == null)
			{
				return null;
			}

			// The array is sized from the list, and the loop keeps the list's order, so the
			// service gets the pairs in the order they were added.
			linkParam[] ltParam = new linkParam[parameters.Parameters.Count];
			for (int iterator = 0; iterator < parameters.Parameters.Count; iterator++)
			{
				ltParam[iterator] = new linkParam()
				{
					name = parameters.Parameters[iterator].Name,
					value = parameters.Parameters[iterator].Value
				};
			}
			return ltParam;
		}

		/// <summary>
		/// Builds every field from the reply. A malformed uuid makes Id parsing throw, while a
		/// missing client, language pair, analysis options or fuzzy band becomes null. A missing
		/// price gives UnitPrice 0 and an empty Currency. Any priceUnit other than CHARACTER is
		/// read as Word; for example, a null price with CHARACTER yields Character, 0 and "".
		/// </summary>
		private static LTPricingStrategy convertPricingStrategyToLocalFormat(pricingStrategy ltPricingStrategy)
		{
			if (ltPricingStrategy == null)
			{
				return null;
			}

			return new LTPricingStrategy()
			{
				Activity = convertActivityToLocalFormat(ltPricingStrategy.activity),
				AnalysisSettings = convertAnalysisSettingsToLocalFormat(ltPricingStrategy.analysisOptions),
				Client = ltPricingStrategy.client == null ? null : new LTClient(new Guid(ltPricingStrategy.client.uuid), ltPricingStrategy.client.name),
				Description = ltPricingStrategy.shortDescription,
				Id = new Guid(ltPricingStrategy.uuid),
				LanguagePair = ltPricingStrategy.languagePair == null ? null : new LTLanguagePair(new Guid(ltPricingStrategy.languagePair.uuid), ltPricingStrategy.languagePair.experience, ltPricingStrategy.languagePair.sourceLanguage, ltPricingStrategy.languagePair.targetLanguage, ltPricingStrategy.languagePair.nativeTarget),
				Unit = ltPricingStrategy.priceUnit == pricingUnit.CHARACTER ? LTPricingStrategy.Units.Character : LTPricingStrategy.Units.Word,
				UnitPrice = ltPricingStrategy.price == null ? 0.0M : ltPricingStrategy.price.amount,
				Currency = ltPricingStrategy.price == null ? String.Empty : ltPricingStrategy.price.currency.ToString(),
				Weights = convertAnalysisWeightsToLocalFormat(ltPricingStrategy.fuzzyband)
			};
		}

		/// <summary>
		/// Three service roles map by name, and every other value falls to Viewer.
		/// </summary>
		private static LTUserRoles convertRoleToLocalRole(role ltRole)
		{
			switch (ltRole)
			{
				case role.ADMIN:
					return LTUserRoles.Admin;
				case role.PRIMARY_ADMIN:
					return LTUserRoles.PrimaryAdmin;
				case role.PROJECT_MANAGER:
					return LTUserRoles.ProjectManager;
				default:
					return LTUserRoles.Viewer;
			}
		}
	}
}
