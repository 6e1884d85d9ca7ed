/*
 * Supplies a fixed in-memory set of sample data: clients, language codes, language pairs, pricing
 * strategies and subjects, each with hard-coded GUID ids. Clients, languages, language pairs and
 * subjects are built on the first request and kept in static fields, so later calls return the
 * same list instances. Language pairs pick their languages by index from the language list, and
 * pricing strategies pick clients and pairs by index from those lists, so the order and length of
 * those lists must be kept. Pricing strategies are rebuilt on every call but point at the cached
 * client and pair objects. The methods can be called in any order, because each one that depends
 * on another list fetches that list itself first.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.LanguageTerminal.Simulation
{
	/// <summary>
	/// All members are static, so the cached lists are shared across the whole process, and every
	/// caller gets the same client, language, pair and subject instances once they have been built.
	/// </summary>
	public static class FakeDataGenerator
	{
		/// <summary>
		/// Stays null until GenerateClients first runs and then holds the list it returns. That
		/// list itself is handed out, so a caller that adds, removes or reorders items changes what
		/// every later call sees. It also changes which client each pricing strategy gets, since
		/// strategies read clients by position.
		/// </summary>
		private static List<LTClient> clients;
		/// <summary>
		/// Stays null until GenerateLanguagePairs first runs. Pricing strategies read this list by
		/// index, with positions 0 to 5 in use, so removing or reordering entries would shift or
		/// break those references.
		/// </summary>
		private static List<LTLanguagePair> languagePairs;
		/// <summary>
		/// Stays null until GenerateLanguages first runs. Its order decides which codes each
		/// language pair gets, because the pairs are built from positions in this list rather than
		/// from the code strings.
		/// </summary>
		private static List<string> languages;
		/// <summary>
		/// Stays null until GenerateSubjects first runs. Nothing else in this class reads it, so
		/// its order only matters to callers.
		/// </summary>
		private static List<LTSubject> subjects;

		/// <summary>
		/// Returns the cached client list, building it on the first call. The method has no inputs
		/// and cannot yield an empty list, because the initializer always adds the same five
		/// entries.
		/// </summary>
		public static List<LTClient> GenerateClients()
		{
			// A non-null field means the list was already built, so it is returned as is and no
			// second set of client objects is created. This keeps object identity stable for the
			// pricing strategies, which hold references to these exact instances.
			if (clients != null)
			{
				return clients;
			}

			// Five clients with fixed ids, at positions 0 to 4. Pricing strategies use every one
			// of those positions. For example, clients[4] is the last entry here and is tied to
			// the pricing strategy described as "pricing strategy 13".
			clients = new List<LTClient>()
			{
				new LTClient(Guid.Parse("d54744fc-c94d-4f1e-9f2e-58f5f22e4e7a"), "Frieda J. Fisher"),
				new LTClient(Guid.Parse("aa6cc592-992b-4e74-8994-1e6abb9a6dca"), "John H. Johnson"),
				new LTClient(Guid.Parse("18f2ba99-b79b-406d-ac81-e668fc82bff7"), "Matthew J. McCracken"),
				new LTClient(Guid.Parse("272784fc-4dda-4242-8272-0fb83d2d0bf4"), "Very Complicated Ltd."),
				new LTClient(Guid.Parse("ed9ccf0d-baca-4779-acac-e855ea7d91c5"), "Professional IT Company")
			};

			// The same reference is stored in the field and returned, so the first caller and
			// every later caller share one list.
			return clients;
		}

		/// <summary>
		/// Returns the cached list of language codes, creating it on the first call. Both this
		/// method and GenerateLanguagePairs read the codes only by position.
		/// </summary>
		public static List<string> GenerateLanguages()
		{
			// After the first call, this returns the stored list, so the codes and their order
			// stay fixed for the life of the process.
			if (languages != null)
			{
				return languages;
			}

			// Six three-letter codes at positions 0 to 5. Position 2 is "eng", position 4 is "ger"
			// and position 5 is "hun". Inserting a code before any of them would silently change
			// which languages every pair uses.
			languages = new List<string>()
			{
				"dan",
				"dut",
				"eng",
				"fre",
				"ger",
				"hun"
			};

			// The field and the return value are the same list, so a caller that edits it changes
			// the data that GenerateLanguagePairs reads if that method has not built its pairs
			// yet.
			return languages;
		}

		/// <summary>
		/// Returns the cached language pairs, building six of them on the first call from entries
		/// of the language list.
		/// </summary>
		public static List<LTLanguagePair> GenerateLanguagePairs()
		{
			// Once the pairs exist they are returned unchanged. Later edits to the language list
			// do not reach pairs that were already built, because each pair was given its codes
			// when it was created.
			if (languagePairs != null)
			{
				// Returning the stored list keeps each pair as the same object that pricing
				// strategies already reference.
				return languagePairs;
			}

			// This calls GenerateLanguages rather than reading the field, so the language list is
			// built first even if nothing has asked for it yet. The local variable shadows the
			// static field of the same name but refers to the same cached list.
			var languages = GenerateLanguages();

			// Traced through the language list, the six pairs are dan to dut, dan to eng, eng to
			// ger, fre to dan, eng to hun and ger to hun, in that order. The last three have
			// isTargetNative set to true, and experience ranges from 1 to 5. Pricing strategies
			// refer to pairs 0, 1, 3, 4 and 5; none of them uses pair 2.
			languagePairs = new List<LTLanguagePair>()
			{
				new LTLanguagePair(
					id: Guid.Parse("7f4e2df2-8c05-4904-b9e8-603595e5749c"),
					experience: 1,
					sourceLanguage: languages[0],
					targetLanguage: languages[1],
					isTargetNative: false
				),

				new LTLanguagePair(
				   id: Guid.Parse("d9234cf6-9127-471e-a488-cd10a9d3f925"),
				   experience: 3,
				   sourceLanguage: languages[0],
				   targetLanguage: languages[2],
				   isTargetNative: false
			   ),

				new LTLanguagePair(
				   id: Guid.Parse("d8c5bf35-6ca8-47d3-acfb-ee124817fb13"),
				   experience: 4,
				   sourceLanguage: languages[2],
				   targetLanguage: languages[4],
				   isTargetNative: true
			   ),

				new LTLanguagePair(
				   id: Guid.Parse("be1e4b95-17a6-4cc5-90c4-87191db69b38"),
				   experience: 2,
				   sourceLanguage: languages[3],
				   targetLanguage: languages[0],
				   isTargetNative: false
			   ),

				new LTLanguagePair(
				   id: Guid.Parse("a6a66e51-1db8-42b1-878b-9f68608dd9d3"),
				   experience: 5,
				   sourceLanguage: languages[2],
				   targetLanguage: languages[5],
				   isTargetNative: true
			   ),

				new LTLanguagePair(
				   id: Guid.Parse("980ae2ed-329f-48c1-8f10-c6637206c7af"),
				   experience: 3,
				   sourceLanguage: languages[4],
				   targetLanguage: languages[5],
				   isTargetNative: true
			   )
			};

			// The list goes into the field before it is returned, so later calls return this same
			// instance.
			return languagePairs;
		}

		/// <summary>
		/// Unlike the other methods, this one does not cache anything. Each call creates new
		/// strategy objects, new weight lists and new settings objects. Their Client and
		/// LanguagePair values, however, are the shared cached instances, so strategies from two
		/// different calls point at the same client and pair objects.
		/// </summary>
		public static List<LTPricingStrategy> GeneratePricingStrategies()
		{
			// The clients must exist before the initializer below indexes into them. Calling the
			// generator here also builds the list if this is the first use.
			var clients = GenerateClients();
			// Pairs are fetched the same way. This in turn builds the language list if needed, so
			// this method works even when it is the first one called.
			var languagePairs = GenerateLanguagePairs();

			// The 19 entries cover many combinations of fields. Client and LanguagePair are each
			// either null or set, two entries have null Weights and one has null AnalysisSettings.
			// Several AnalysisSettings properties are null, which means those properties are
			// nullable types. Currencies are EUR, HUF, USD and GBP, and one entry prices by
			// Character instead of by Word. Every non-null Weights list has the same nine keys,
			// with whole-number values from 20 to 100.
			return new List<LTPricingStrategy>()
			{
				new LTPricingStrategy
				{
					// The first entry has no client and no language pair and charges 0.08 EUR per
					// word. The third entry, by contrast, ties clients[2] to languagePairs[4] (eng
					// to hun) and charges 4.0 HUF per character. Consumers can use entries like
					// these to check how strategies with and without a client or pair are matched.
					Activity= LTPricingStrategy.Activities.TranslationAndReview,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 100 },
						new LTAnalysisWeight { Key="75-84", Value= 100 },
						new LTAnalysisWeight { Key="85-94", Value= 80 },
						new LTAnalysisWeight { Key="95-99", Value= 80 },
						new LTAnalysisWeight { Key="Context", Value= 70 },
						new LTAnalysisWeight { Key="Exact", Value= 50 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 50 },
						new LTAnalysisWeight { Key="XTranslated", Value= 60 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = false,
						IncludeLockedRows = true,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.2,
						TagWordWeight = 0.1
					},
					Client = null,
					LanguagePair = null,
					UnitPrice = 0.08m,
					Currency="EUR",
					Id= Guid.Parse("022848ee-d7fa-47ab-a176-5d7d57855f0c"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "translation and review",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Any,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 70 },
						new LTAnalysisWeight { Key="75-84", Value= 60 },
						new LTAnalysisWeight { Key="85-94", Value= 60 },
						new LTAnalysisWeight { Key="95-99", Value= 60 },
						new LTAnalysisWeight { Key="Context", Value= 90 },
						new LTAnalysisWeight { Key="Exact", Value= 40 },
						new LTAnalysisWeight { Key="NoMatch", Value= 80 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = false,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = true,
						TagCharWeight = null,
						TagWordWeight = null
					},
					Client = null,
					LanguagePair = null,
					UnitPrice = 0.065m,
					Currency="EUR",
					Id= Guid.Parse("ad9f19d2-139d-4c1a-88e7-1c4ebbfde7aa"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "universal price offer",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Any,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 50 },
						new LTAnalysisWeight { Key="75-84", Value= 60 },
						new LTAnalysisWeight { Key="85-94", Value= 60 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 80 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 50 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = false,
						IncludeLockedRows = null,
						IncludeSpacesInCharacterCounts = true,
						TagCharWeight = null,
						TagWordWeight = null
					},
					Client = clients[2],
					LanguagePair = languagePairs[4],
					UnitPrice = 4.0m,
					Currency="HUF",
					Id= Guid.Parse("788abc3a-cf2a-45d4-838b-f5240d926453"),
					Unit = LTPricingStrategy.Units.Character,
					Description= "Above 30k words",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review1,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = true,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[3],
					LanguagePair = languagePairs[5],
					UnitPrice = 22.5m,
					Currency="HUF",
					Id= Guid.Parse("e693ff7e-bac6-48cf-a345-235d201408bc"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "top secret projects",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = true,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[1],
					LanguagePair = languagePairs[1],
					UnitPrice = 0.09m,
					Currency="USD",
					Id= Guid.Parse("398bbf5d-2270-4170-bbe6-39ed93b0b0f2"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 1",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = languagePairs[4],
					UnitPrice = 1.0m,
					Currency="USD",
					Id= Guid.Parse("709091a5-0ec6-4a99-a30b-4fb36ff2b52f"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 2",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Any,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = null,
					Client = clients[2],
					LanguagePair = null,
					UnitPrice = 0.66m,
					Currency="GBP",
					Id= Guid.Parse("ac68c02a-fcd8-4208-8ebc-f31814143d9e"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 3",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights = null,
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[0],
					LanguagePair = languagePairs[0],
					UnitPrice = 0.52m,
					Currency="GBP",
					Id= Guid.Parse("f5c63f16-9519-4b53-a2e5-a5829080d76d"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 4",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review1,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = null,
					UnitPrice = 0.12m,
					Currency="EUR",
					Id= Guid.Parse("cd8614fb-8031-4c81-aeae-908192f60c52"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 5",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.TranslationAndReview,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[3],
					LanguagePair = languagePairs[3],
					UnitPrice = 0.068m,
					Currency="EUR",
					Id= Guid.Parse("c6022d90-cab0-4c62-9bab-03b789faed77"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 6",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = null,
						TagCharWeight = null,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = languagePairs[5],
					UnitPrice = 0.072m,
					Currency="EUR",
					Id = Guid.Parse("fc5cda7b-84ac-497f-b26a-a19a5dc5f81b"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 7",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Any,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[2],
					LanguagePair = null,
					UnitPrice = 25m,
					Currency="HUF",
					Id= Guid.Parse("557ac082-9d0f-4800-95bc-35fd7a25fdfd"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 8",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[1],
					LanguagePair = languagePairs[4],
					UnitPrice = 0.05m,
					Currency="GBP",
					Id= Guid.Parse("7943133a-921b-434a-8d80-90502a8adf63"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 9",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Translation,
					Weights =
					new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[1],
					LanguagePair = null,
					UnitPrice = 0.079m,
					Currency="USD",
					Id= Guid.Parse("b7c22a47-865b-48a1-b3b0-3733c6e55b3b"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 10",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = null,
					UnitPrice = 0.085m,
					Currency="EUR",
					Id= Guid.Parse("32d9133e-1e89-4dc2-923a-4d237d9e34c0"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 11",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Any,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = null,
					UnitPrice = 0.075m,
					Currency="EUR",
					Id= Guid.Parse("5789d656-0af9-4ac6-819b-f0a3b6857615"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 12",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review1,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[4],
					LanguagePair = languagePairs[5],
					UnitPrice = 0.08m,
					Currency="EUR",
					Id= Guid.Parse("37e28c30-405a-48dd-9746-8a280ba819b2"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 13",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review2,
					Weights = new()
					{
						new LTAnalysisWeight { Key="50-74", Value= 90 },
						new LTAnalysisWeight { Key="75-84", Value= 80 },
						new LTAnalysisWeight { Key="85-94", Value= 70 },
						new LTAnalysisWeight { Key="95-99", Value= 70 },
						new LTAnalysisWeight { Key="Context", Value= 50 },
						new LTAnalysisWeight { Key="Exact", Value= 30 },
						new LTAnalysisWeight { Key="NoMatch", Value= 100 },
						new LTAnalysisWeight { Key="Repetition", Value= 20 },
						new LTAnalysisWeight { Key="XTranslated", Value= 40 }
					},
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = clients[3],
					LanguagePair = languagePairs[5],
					UnitPrice = 0.99m,
					Currency="EUR",
					Id= Guid.Parse("8ed597bb-e66b-4771-a482-90f65e1715e8"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 14",
				},

				new LTPricingStrategy
				{
					Activity = LTPricingStrategy.Activities.Review2,
					Weights = null,
					AnalysisSettings = new LTAnalysisSettings
					{
						Homogeneity = true,
						IncludeLockedRows = false,
						IncludeSpacesInCharacterCounts = false,
						TagCharWeight = 0.4,
						TagWordWeight = 0.5f
					},
					Client = null,
					LanguagePair = languagePairs[1],
					UnitPrice = 0.079m,
					Currency="EUR",
					Id= Guid.Parse("16eb8fd5-d24f-41f2-affa-c265ed649ec6"),
					Unit = LTPricingStrategy.Units.Word,
					Description= "pricing strategy 15",
				}
			};
		}

		/// <summary>
		/// Returns the cached subjects, building eight of them with fixed ids on the first call.
		/// This list depends on no other list in this class.
		/// </summary>
		public static List<LTSubject> GenerateSubjects()
		{
			// A built list is returned without being rebuilt, so the ids and the value strings
			// stay the same on every call.
			if (subjects != null)
			{
				// The stored instance is returned, so changes a caller makes to the list persist
				// for everyone else.
				return subjects;
			}

			// Eight subjects, each with a fixed id and a single-word value, listed in alphabetical
			// order by value.
			subjects = new List<LTSubject>()
			{
				new LTSubject(
					id: Guid.Parse("278a4df0-d42b-480b-a3f8-d03ebb3b0910"),
					value: "Apple"
				),
				new LTSubject(
					id: Guid.Parse("389d35a2-fcb4-4c9c-b3b0-4d191ebd4c18"),
					value: "Banana"
				),
				new LTSubject(
					id: Guid.Parse("4b786239-59b7-46d0-a4a4-56131f91b8e1"),
					value: "Courgette"
				),
				new LTSubject(
					id: Guid.Parse("698048e3-8b29-4adc-96cb-ce938a5057db"),
					value: "Dragonfruit"
				),
				new LTSubject(
					id: Guid.Parse("ca38fd67-244a-4e57-bc7d-d8b445d85761"),
					value: "Elderberry"
				),
				new LTSubject(
					id: Guid.Parse("f0d6e8bf-f390-44d6-b0dd-8411b0e3dae8"),
					value: "Feioja"
				),
				new LTSubject(
					id: Guid.Parse("dfeb434c-659d-4a87-8260-8efc2b9ef446"),
					value: "Grape"
				),
				new LTSubject(
					id: Guid.Parse("23d6ccb1-a528-4c78-86b5-d5dec4ac3a58"),
					value: "Huckleberry"
				),
			};

			// The field now holds the list, so the null check above sends every later call
			// straight back to it.
			return subjects;
		}
	}
}
