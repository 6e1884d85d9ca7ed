/*
 * Holds the simulated Language Terminal data as one XML-serialized object graph and loads it
 * through an XmlStore. The store can fall back to an empty set or to a seeded default set.
 * FakeDataManager.LoadFallbackToDefault calls Load, and only when that leaves Data null does it
 * build a new FakeData and fill it through inflate. Inflate runs in a fixed order because projects
 * and quotes read the first client, language pair and pricing strategy. Those lists must therefore
 * be generated, and non-empty, before inflateProjects and inflateQuotes run.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Controls.LanguageTerminal.Simulation.FakeDataStructures;
using RentaZo.Common.LanguageTerminal.Simulation;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

using UserServices = RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using ProjectServices = RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Controls.LanguageTerminal.Simulation
{
	[XmlRoot( "LanguageTerminalFakeData" )]
	public class FakeData
	{
		public List<LTClient> Clients = new List<LTClient>();
		public List<LTLanguagePair> LanguagePairs = new List<LTLanguagePair>();
		public List<string> Languages = new List<string>();
		public List<LTPricingStrategy> PricingStrategies = new List<LTPricingStrategy>();
		public List<FakeProject> Projects = new List<FakeProject>();
		public List<quote> Quotes = new List<quote>();
		public List<LTSubject> Subjects = new List<LTSubject>();
		/// <summary>
		/// When the loaded XML has no UserRole element, the serializer keeps this initializer, so
		/// the role stays Viewer.
		/// </summary>
		public LTUserRoles UserRole = LTUserRoles.Viewer;

		/// <summary>
		/// Elements that match no member are collected here on deserialization and written back on
		/// serialization, so they survive a load and save cycle.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
	}

	public class FakeDataManager : RentaZo.Common.XmlStore<FakeData>
	{
		public FakeDataManager( string filename )
			: base( filename )
		{ }

		/// <summary>
		/// Typed read-only view of the loaded data; only this manager replaces the instance,
		/// through base.Data.
		/// </summary>
		public FakeData Data
		{
			get
			{
				return base.Data;
			}
		}


		/// <summary>
		/// A successfully loaded file is used as it is, even when its lists are empty; seeding
		/// happens only when Load leaves Data null.
		/// </summary>
		public void LoadFallbackToDefault()
		{
			base.Load();
			if ( base.Data == null )
			{
				base.Data = new FakeData();
				inflate();
			}
		}

		/// <summary>
		/// Same as LoadFallbackToDefault, except that a null result becomes an empty FakeData with
		/// no seeded lists.
		/// </summary>
		public void LoadFallbackToEmpty()
		{
			base.Load();
			if ( base.Data == null )
			{
				base.Data = new FakeData();
			}
		}

		private void inflate()
		{
			inflateClients();
			inflateLanguages();
			inflatePricingStrategies();
			inflateSubjects();
			inflateProjects();
			inflateQuotes();
		}

		private void inflateClients()
		{
			base.Data.Clients = FakeDataGenerator.GenerateClients();
		}

		private void inflateLanguages()
		{
			base.Data.Languages = FakeDataGenerator.GenerateLanguages();
			base.Data.LanguagePairs = FakeDataGenerator.GenerateLanguagePairs();
		}

		private void inflatePricingStrategies()
		{
			base.Data.PricingStrategies = FakeDataGenerator.GeneratePricingStrategies();
		}

		private void inflateProjects()
		{
			// Builds one project that refers to the first client, language pair and pricing
			// strategy by their Id strings. The client and language pair are converted to service
			// proxy objects only to read their uuid, which is the Guid's ToString form.
			base.Data.Projects = new List<FakeProject>()
			{
				new FakeProject()
				{
					Activity = FakeActivities.Translation,
					ClientProjectId = "Test Project 1",
					ClientUUID = convertToLTClient( base.Data.Clients[0]).uuid,
					Deadline = new System.DateTime(2015, 7, 20, 9, 20, 30),
					LanguagePairUUID = convertToLTLanguagePair(base.Data.LanguagePairs[0]).uuid,
					PricingStrategyUUID = base.Data.PricingStrategies[0].Id.ToString(),
					Uuid = "e899acd2-a329-4cd8-84b5-b2def4ad6a79"
				}
			};
		}

		private void inflateQuotes()
		{
			// Builds two quotes over the same two documents and totals. The first is priced by the
			// first pricing strategy with no flat fee; the second has a flat fee and a null
			// pricing strategy. The total count 7048 is 6548 + 500, and the weighted count 1159.21
			// is 523.2 + 636.01.
			base.Data.Quotes = new List<quote>()
			{
				new quote()
				{
					activity = projectActivity.TRANSLATION,
					activitySpecified = true,
					currency = "EUR",
					documents = new documentItem[]
					{
						new documentItem()
						{
							count = 6548,
							docName = "Test.txt",
							price= 452,
							priceSpecified = true,
							weightedCount = 523.2m,
							weightedCountSpecified = true
						},
						new documentItem()
						{
							count = 500,
							docName = "LoremIpsum.txt",
							price = 1589,
							priceSpecified = true,
							weightedCount = 636.01m,
							weightedCountSpecified = true
						}
					},
					flatFee = null,
					pricingStrategy = new pricingStrategySummary()
					{
						description = base.Data.PricingStrategies[0].Description,
						price = new price(){ amount = 0.07m, currency = "EUR" },
						pricingUnit = pricingUnit.WORD,
						pricingUnitSpecified = true,
						uuid = base.Data.PricingStrategies[0].Id.ToString()
					},
					total = new quotingItem()
					{
						count = 7048,
						price = 961.02m,
						priceSpecified = true,
						weightedCount = 1159.21m,
						weightedCountSpecified = true
					}
				},
				new quote()
				{
					activity = projectActivity.TRANSLATION,
					activitySpecified = true,
					currency = "EUR",
					documents = new documentItem[]
					{
						new documentItem()
						{
							count = 6548,
							docName = "Test.txt",
							price= 452,
							priceSpecified = true,
							weightedCount = 523.2m,
							weightedCountSpecified = true
						},
						new documentItem()
						{
							count = 500,
							docName = "LoremIpsum.txt",
							price = 1589,
							priceSpecified = true,
							weightedCount = 636.01m,
							weightedCountSpecified = true
						}
					},
					flatFee = new flatFee()
					{
						price = new price() { amount = 962.02m, currency = "EUR" },
						taskName = "just a flat fee offer"
					},
					pricingStrategy = null,
					total = new quotingItem()
					{
						count = 7048,
						price = 961.02m,
						priceSpecified = true,
						weightedCount = 1159.21m,
						weightedCountSpecified = true
					}
				}
			};
		}

		private void inflateSubjects()
		{
			base.Data.Subjects = FakeDataGenerator.GenerateSubjects();

		}

		/// <summary>
		/// Copies name and Id into a user-service client proxy; a null input gives null instead of
		/// throwing.
		/// </summary>
		private UserServices.client convertToLTClient( LTClient localClient )
		{
			if ( localClient == null ) return null;

			UserServices.client result = new UserServices.client()
			{
				name = localClient.Name,
				uuid = localClient.Id.ToString()
			};

			return result;
		}

		/// <summary>
		/// Maps each language-pair field one to one; uuid is the Guid rendered with ToString.
		/// </summary>
		private UserServices.languagePair convertToLTLanguagePair( LTLanguagePair localLanguagePair )
		{
			UserServices.languagePair result = new UserServices.languagePair()
			{
				experience = localLanguagePair.Experience,
				nativeTarget = localLanguagePair.IsTargetNative,
				sourceLanguage = localLanguagePair.SourceLanguage,
				targetLanguage = localLanguagePair.TargetLanguage,
				uuid = localLanguagePair.Id.ToString()
			};

			return result;
		}


	}
}
