/*
 * Supplies the data that the LanguageTerminal demo tests use, read from a file through the
 * inherited XmlStore. A caller builds the manager with a file name, calls one of the two load
 * methods and then reads Data. If the file yields nothing, LoadFallbackToDefault fills a new
 * TestData with hard-coded sample clients, languages, language pairs, pricing strategies,
 * subjects, projects and quotes, while LoadFallbackToEmpty leaves the new TestData blank. The
 * generator methods all write into the shared inherited data field and must run in a fixed order,
 * because later records point at earlier ones by list index or by uuid. Project-service types are
 * written through the ProjectServiceV3 alias, which keeps them apart from the unqualified price,
 * pricingUnit and other types used for clients and pricing strategies.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ProjectServiceV3 = RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;

namespace RentaZo.Common.LanguageTerminal.TestData
{
	/// <summary>
	/// Manages data used for the tests in the LanguageTerminal demo app.
	/// </summary>
	public class TestDataManager : XmlStore<TestData>
	{
		/// <summary>
		/// Creates a new instances and sets the file name for the storage.
		/// </summary>
		public TestDataManager(string filename)
			: base(filename)
		{ }

		/// <summary>
		/// Gets the managed data used for the tests.
		/// </summary>
		public TestData Data
		{
			// Returns the same object the inherited field holds, not a copy, so changes made
			// through this property are changes to the store's own data.
			get { return data; }
		}

		/// <summary>
		/// Tries to load the test data from the storage. If there is no file to load the data from, generates dummy data.
		/// </summary>
		public void LoadFallbackToDefault()
		{
			// Load runs first so that existing file contents always win; samples are generated
			// only when the field is still null after the load.
			Load();
			// Only a null result counts as missing; a loaded object whose lists are empty or
			// partly filled is kept as it is and is not topped up with samples.
			if (data == null)
			{
				// A fresh instance must exist before inflate runs, because every generator assigns
				// into properties of data and would fail on a null field.
				data = new TestData();
				// The generated samples live only in memory here; nothing in this method writes
				// them back to the file.
				inflate();
			}
		}

		/// <summary>
		/// Same load step as LoadFallbackToDefault, but when nothing is loaded it leaves a blank
		/// TestData instead of generating samples, so Data is non-null after either method returns.
		/// </summary>
		public void LoadFallbackToEmpty()
		{
			// Existing file contents are used whenever Load leaves the field set.
			Load();
			// Whatever Load produced is kept untouched, even if some of its lists are missing or
			// empty.
			if (data == null)
			{
				// The new instance holds only what the TestData constructor sets, so callers must
				// not assume any list in it is filled.
				data = new TestData();
			}
		}

		///<summary>
		/// Generates dummy data.
		///</summary>
		private void inflate()
		{
			// Clients come first because pricing strategies take client objects by index and the
			// project takes a client uuid by index.
			inflateClients();
			// Languages must precede pricing strategies and projects; the language pairs built
			// here are referenced by index from both.
			inflateLanguages();
			// Pricing strategies need both clients and language pairs to exist, and the project
			// and the quotes read strategy uuids and descriptions, so this call has to sit between
			// them.
			inflatePricingStrategies();
			// Subjects are not referenced by any other generator, so their place in this sequence
			// does not affect the other lists.
			inflateSubjects();
			// The project reads the first client, first language pair and first pricing strategy,
			// so it must follow all three generators.
			inflateProjects();
			// Quotes run last because they copy the uuid and short description of the first
			// pricing strategy into their pricing summary.
			inflateQuotes();
		}

		/// <summary>
		/// Generates names for clients.
		/// </summary>
		private void inflateClients()
		{
			// Replaces any existing list. Other generators reach these clients by position
			// (indexes 0 to 4), so inserting or reordering entries silently changes which client a
			// strategy or project points at; for example, index 2 is used by three of the pricing
			// strategies.
			data.Clients = new List<client>() { 
				new client() { uuid = "d54744fc-c94d-4f1e-9f2e-58f5f22e4e7a", name = "Anna B. Example" }, 
				new client() { uuid = "aa6cc592-992b-4e74-8994-1e6abb9a6dca", name = "Carl D. Sample" }, 
				new client() { uuid = "18f2ba99-b79b-406d-ac81-e668fc82bff7", name = "Eric F. Placeholder" }, 
				new client() { uuid = "272784fc-4dda-4242-8272-0fb83d2d0bf4", name = "Very Complicated Ltd." }, 
				new client() { uuid = "ed9ccf0d-baca-4779-acac-e855ea7d91c5", name = "Professional IT Company" } 
			};
		}

		/// <summary>
		/// Generates names for languages, and language pairs.
		/// </summary>
		private void inflateLanguages()
		{
			// Language pairs below take their codes from this list by index, so reordering it
			// changes the pairs. For example, the third pair takes Languages[2], "eng", as source
			// and Languages[4], "ger", as target.
			data.Languages = new List<string>() { "dan", "dut", "eng", "fre", "ger", "hun" };
			// Each pair stores copies of the language strings, not indexes, so later changes to
			// Languages do not reach existing pairs. Experience values here run from 1 to 5.
			// Strategies address these pairs by index; LanguagePairs[4] ("eng" to "hun") is shared
			// by three strategies, and any strategy that references a pair must be built after
			// this list.
			data.LanguagePairs = new List<languagePair>() {
				new languagePair() { uuid = "7f4e2df2-8c05-4904-b9e8-603595e5749c", experience = 1, nativeTarget = false, sourceLanguage = data.Languages[0], targetLanguage=data.Languages[1] },
				new languagePair() { uuid = "d9234cf6-9127-471e-a488-cd10a9d3f925", experience = 3, nativeTarget = false, sourceLanguage = data.Languages[0], targetLanguage=data.Languages[2] },
				new languagePair() { uuid = "d8c5bf35-6ca8-47d3-acfb-ee124817fb13", experience = 4, nativeTarget = true,  sourceLanguage = data.Languages[2], targetLanguage=data.Languages[4] },
				new languagePair() { uuid = "be1e4b95-17a6-4cc5-90c4-87191db69b38", experience = 2, nativeTarget = false, sourceLanguage = data.Languages[3], targetLanguage=data.Languages[0] },
				new languagePair() { uuid = "a6a66e51-1db8-42b1-878b-9f68608dd9d3", experience = 5, nativeTarget = true,  sourceLanguage = data.Languages[2], targetLanguage=data.Languages[5] },
				new languagePair() { uuid = "980ae2ed-329f-48c1-8f10-c6637206c7af", experience = 3, nativeTarget = true,  sourceLanguage = data.Languages[4], targetLanguage=data.Languages[5] }
			};
		}

		/// <summary>
		/// Generates dummy pricing strategies.
		/// </summary>
		private void inflatePricingStrategies()
		{
			// Strategies vary in what they bind to: some leave both client and languagePair null,
			// some set only one, and others set both, always by taking the very objects stored in
			// Clients and LanguagePairs rather than copies. Variants also leave analysisOptions
			// members unset so they keep the type's default, set homogenity to null in one entry
			// and give the final entry a null fuzzyband, so consumers must cope with each of these
			// shapes. The first entry's uuid and shortDescription are reused by the project and by
			// the first quote.
			data.PricingStrategies = new List<pricingStrategy>() {
				new pricingStrategy() {
					// Under the XmlSerializer convention, a boolean member named after a
					// value-type member plus Specified decides whether that member is written out;
					// without setting it to true, activity would be left out of the serialized
					// form. The same holds for priceUnitSpecified and amountSpecified below.
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION_AND_REVIEW,
					fuzzyband = new fuzzyBand() {
						b50_74 = 100,
						b75_84 = 100,
						b85_94 = 80,
						b95_99 = 80,
						contextMatch = 70,
						exactMatch = 50,
						noMatch = 100,
						repetition = 50,
						XTranslated = 60
					},
					analysisOptions = new analysisOptions() {
						homogenity = false,
						includeLockedRows = true,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.2),
						tagWeightWords = new decimal(0.1)
					},
					client = null,
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "022848ee-d7fa-47ab-a176-5d7d57855f0c",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "translation and review",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.ANY,
					fuzzyband = new fuzzyBand() {
						b50_74 = 70,
						b75_84 = 60,
						b85_94 = 60,
						b95_99 = 60,
						contextMatch = 90,
						exactMatch = 40,
						noMatch = 80,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = false,
						includeLockedRows = false,
						includeSpacesInCharacterCount = true
					},
					client = null,
					languagePair = null,
					price = new price() {
						amount = (decimal)0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "ad9f19d2-139d-4c1a-88e7-1c4ebbfde7aa",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "universal price offer",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.ANY,
					fuzzyband = new fuzzyBand() {
						b50_74 = 50,
						b75_84 = 60,
						b85_94 = 60,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 80,
						repetition = 20,
						XTranslated = 50
					},
					analysisOptions = new analysisOptions() {
						homogenity = false,
						includeSpacesInCharacterCount = true
					},
					client = data.Clients[2],
					languagePair = data.LanguagePairs[4],
					price = new price() {
						amount = (decimal)0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "788abc3a-cf2a-45d4-838b-f5240d926453",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.CHARACTER,
					shortDescription = "Above 30k words",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW_1,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = true,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[3],
					languagePair = data.LanguagePairs[5],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "e693ff7e-bac6-48cf-a345-235d201408bc",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "top secret projects",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = true,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[1],
					languagePair = data.LanguagePairs[1],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "398bbf5d-2270-4170-bbe6-39ed93b0b0f2",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 1",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = data.LanguagePairs[4],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "709091a5-0ec6-4a99-a30b-4fb36ff2b52f",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 2",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.ANY,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = null,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[2],
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "ac68c02a-fcd8-4208-8ebc-f31814143d9e",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 3",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[0],
					languagePair = data.LanguagePairs[0],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "f5c63f16-9519-4b53-a2e5-a5829080d76d",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 4",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW_1,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "cd8614fb-8031-4c81-aeae-908192f60c52",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 5",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION_AND_REVIEW,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[3],
					languagePair = data.LanguagePairs[3],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "c6022d90-cab0-4c62-9bab-03b789faed77",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 6",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = data.LanguagePairs[5],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR",
					},
					uuid = "fc5cda7b-84ac-497f-b26a-a19a5dc5f81b",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 7",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.ANY,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[2],
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "557ac082-9d0f-4800-95bc-35fd7a25fdfd",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 8",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[1],
					languagePair = data.LanguagePairs[4],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "7943133a-921b-434a-8d80-90502a8adf63",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 9",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.TRANSLATION,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[1],
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "b7c22a47-865b-48a1-b3b0-3733c6e55b3b",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 10",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "32d9133e-1e89-4dc2-923a-4d237d9e34c0",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 11",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.ANY,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = null,
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "5789d656-0af9-4ac6-819b-f0a3b6857615",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 12",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW_1,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[4],
					languagePair = data.LanguagePairs[5],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "37e28c30-405a-48dd-9746-8a280ba819b2",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 13",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW_2,
					fuzzyband = new fuzzyBand() {
						b50_74 = 90,
						b75_84 = 80,
						b85_94 = 70,
						b95_99 = 70,
						contextMatch = 50,
						exactMatch = 30,
						noMatch = 100,
						repetition = 20,
						XTranslated = 40
					},
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = data.Clients[3],
					languagePair = data.LanguagePairs[5],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "8ed597bb-e66b-4771-a482-90f65e1715e8",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 14",
				},

				new pricingStrategy() {
					activitySpecified = true,
					activity = pricingStrategyActivity.REVIEW_2,
					fuzzyband = null,
					analysisOptions = new analysisOptions() {
						homogenity = true,
						includeLockedRows = false,
						includeSpacesInCharacterCount = false,
						tagWeightCharacters = new decimal(0.4),
						tagWeightWords = new decimal(0.5)
					},
					client = null,
					languagePair = data.LanguagePairs[1],
					price = new price() {
						amount = (decimal) 0.08,
						amountSpecified = true,
						currency = "EUR"
					},
					uuid = "16eb8fd5-d24f-41f2-affa-c265ed649ec6",
					priceUnitSpecified = true,
					priceUnit = pricingUnit.WORD,
					shortDescription = "pricing strategy 15",
				},
			};
		}

		/// <summary>
		/// Generates dummy project data.
		/// </summary>
		private void inflateProjects()
		{
			// The project points at its client, language pair and pricing strategy by uuid strings
			// taken from the first entry of each list. The lookups throw if any of those lists is
			// empty, and the link survives serialization only as matching text. The deadline is a
			// fixed DateTime, not computed from the current time.
			data.Projects = new List<TestData.Project>() { 
				new TestData.Project() { 
					// The project uses the project-service activity enum, which is a different
					// type from the pricingStrategyActivity used by the strategies, even where
					// member names coincide.
					Activity = ProjectServiceV3.projectActivity.TRANSLATION,
					ClientProjectId = "Test Project 1",
					ClientUUID = data.Clients[0].uuid,
					Deadline = (new DateTime(2015, 7, 20, 9, 20, 30)),
					LanguagePairUUID = data.LanguagePairs[0].uuid,
					PricingStrategyUUID = data.PricingStrategies[0].uuid,
					Uuid = "e899acd2-a329-4cd8-84b5-b2def4ad6a79"
				} 
			};
		}

		/// <summary>
		/// Generates dummy quotes for the dummy projects.
		/// </summary>
		private void inflateQuotes()
		{
			// Two quotes share the same document figures. The first is priced through a pricing
			// strategy summary and has no flat fee; the second has a flat fee and a null
			// pricingStrategy. In both, the total count and weighted count equal the sums of the
			// document entries: 6548 + 500 = 7048 and 523.2 + 636.01 = 1159.21, so editing a
			// document without updating total breaks that agreement.
			data.Quotes = new List<ProjectServiceV3.quote>() {
				new ProjectServiceV3.quote() {
					// As with the strategy proxies, the Specified flag has to be true for the
					// activity value to be serialized.
					activity = ProjectServiceV3.projectActivity.TRANSLATION,
					activitySpecified = true,
					currency = "EUR",
					documents = new ProjectServiceV3.documentItem[] {
						new ProjectServiceV3.documentItem() {
							// The priceSpecified and weightedCountSpecified flags make the decimal
							// price and weighted count part of the serialized document item; count
							// has no such flag in these initializers.
							count = 6548,
							docName = "Test.txt",
							price = 452,
							priceSpecified = true,
							weightedCount = (decimal)523.2,
							weightedCountSpecified = true
						},
						new ProjectServiceV3.documentItem() {
							count = 500,
							docName = "LoremIpsum.txt",
							price = 1589,
							priceSpecified = true,
							weightedCount = (decimal)636.01,
							weightedCountSpecified = true
						}
					},
					flatFee = null,
					pricingStrategy = new ProjectServiceV3.pricingStrategySummary() {
						description = data.PricingStrategies[0].shortDescription,
						price = new ProjectServiceV3.price() {
							amount = (decimal) 0.07,
							currency = "EUR"
						},
						pricingUnit = ProjectServiceV3.pricingUnit.WORD,
						pricingUnitSpecified = true,
						uuid = data.PricingStrategies[0].uuid
					},
					total = new ProjectServiceV3.quotingItem() {
						count = 7048,
						price = (decimal)961.02,
						priceSpecified = true,
						weightedCount = (decimal) 1159.21,
						weightedCountSpecified = true
					}
				},
								
				new ProjectServiceV3.quote() {
					activity = ProjectServiceV3.projectActivity.TRANSLATION,
					activitySpecified = true,
					currency = "EUR",
					documents = new ProjectServiceV3.documentItem[] {
						new ProjectServiceV3.documentItem() {
							// These document items repeat the values of the first quote but are
							// separate objects, so editing one quote's documents leaves the other
							// quote unchanged.
							count = 6548,
							docName = "Test.txt",
							price = 452,
							priceSpecified = true,
							weightedCount = (decimal)523.2,
							weightedCountSpecified = true
						},
						new ProjectServiceV3.documentItem() {
							count = 500,
							docName = "LoremIpsum.txt",
							price = 1589,
							priceSpecified = true,
							weightedCount = (decimal)636.01,
							weightedCountSpecified = true
						}
					},
					flatFee = new ProjectServiceV3.flatFee() {
						price = new ProjectServiceV3.price() {
							amount = (decimal)962.02,
							currency = "EUR"
						},
						taskName = "just a flat fee offer"
					},
					pricingStrategy = null,
					total = new ProjectServiceV3.quotingItem() {
						count = 7048,
						price = (decimal)961.02,
						priceSpecified = true,
						weightedCount = (decimal) 1159.21,
						weightedCountSpecified = true
					}
				}
			};
		}

		/// <summary>
		/// Builds a fixed list of subjects, each a uuid with a display value; nothing else in this
		/// class refers to them.
		/// </summary>
		private void inflateSubjects()
		{
			// Replaces any existing subject list rather than appending, so calling this more than
			// once still leaves exactly these eight entries.
			data.Subjects = new List<subject>() { 
				new subject() { uuid = "278a4df0-d42b-480b-a3f8-d03ebb3b0910", value = "Apple" }, 
				new subject() { uuid = "389d35a2-fcb4-4c9c-b3b0-4d191ebd4c18", value = "Banana" }, 
				new subject() { uuid = "4b786239-59b7-46d0-a4a4-56131f91b8e1", value = "Courgette" }, 
				new subject() { uuid = "698048e3-8b29-4adc-96cb-ce938a5057db", value = "Dragonfruit" }, 
				new subject() { uuid = "ca38fd67-244a-4e57-bc7d-d8b445d85761", value = "Elderberry" }, 
				new subject() { uuid = "f0d6e8bf-f390-44d6-b0dd-8411b0e3dae8", value = "Feioja" }, 
				new subject() { uuid = "dfeb434c-659d-4a87-8260-8efc2b9ef446", value = "Grape" }, 
				new subject() { uuid = "23d6ccb1-a528-4c78-86b5-d5dec4ac3a58", value = "Huckleberry" }
			};
		}
	}
}
