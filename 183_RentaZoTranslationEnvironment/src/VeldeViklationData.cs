/*
 * Holds serializable rule tables: regex patterns paired with replacement strings, source and
 * destination word lists keyed by names that also appear inside those patterns, extra regex
 * fragments keyed the same way, and a list of MetricConverter entries. Each rule is a
 * ListContainer whose Name is the pattern and whose single item is the replacement, which uses $n
 * group references. CreateDefaultData resets only the converter list, while CreateTestData
 * rebuilds every table. The object serves as its own Data for IDataWithTimestamp.
 */
using System.Collections;
using System;
using Microsoft.Win32;
using System.Runtime.Serialization;

using RentaZo.Common;
using Bridarix.Utils;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment
{
	namespace VeldeViklation
	{
		
		/// <summary>
		/// KnownType registers MetricConverter for data-contract serialization, because the
		/// converter list is an untyped ArrayList.
		/// </summary>
		[Serializable()]
		[KnownType(typeof(MetricConverter))]
		public class VeldeViklationData : IDataWithTimestamp
		{
			private ListContainer veldeViklateList = new ListContainer();
			private ListContainer translationDest = new ListContainer();
			private ListContainer translationSource = new ListContainer();
			/// <summary>
			/// Untyped list; the entries added in this class are MetricConverter objects.
			/// </summary>
			private ArrayList metricsConverterList = new ArrayList();
			private ListContainer translationRegexExtensionNames = new ListContainer();
			
			public VeldeViklationData()
			{
			}
			
			
			public void CreateDefaultData(LanguagePair languagePair)
			{
				// Replaces any converter list already held with three entries; the other tables
				// are left as they are.
				metricsConverterList = new ArrayList();
				
				MetricConverter metricConverter = new MetricConverter("inch", "cm", 2.54d, 0d, false, false);
				metricsConverterList.Add(metricConverter);
				metricConverter = new MetricConverter("°F", "°C", 0.555555d, -17.777778d, false, false);
				metricsConverterList.Add(metricConverter);
				metricConverter = new MetricConverter("°C", "°F", 1.8d, 32d, false, false);
				metricsConverterList.Add(metricConverter);
			}
			
			public void CreateTestData()
			{
				ListContainer list = new ListContainer();
				
				//VeldeViklate
				veldeViklateList = new ListContainer();
				
				list = new ListContainer();
				// Groups are numbered by their opening parenthesis, so $1 is the leading digits,
				// $2 the inner repeated digit, $3 the #month# group and $4 the four-digit year.
				// The replacement reorders them.
				list.Name = @"(\d(\d)*) (#month#) (\d\d\d\d)";
				list.Add(@"($4.) $3 $1.");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(#month#) and (#penznem#)";
				list.Add("$2 and $1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(#month#) and (#month#)";
				list.Add("$2 and $1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(#month#)";
				list.Add("$1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(#evszak#) (of)* (\\d\\d\\d\\d)";
				list.Add("$3. $1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(#evszak#)";
				list.Add("$1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				// Group 1 is the #penznem# part and group 2 the whole number part, so $2$1 puts
				// the number first.
				list.Name = "(#penznem#)((\\d+)((\\.\\d*)(\\,\\d*))*)";
				list.Add("$2$1");
				veldeViklateList.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "(a)(n)";
				list.Add("$2$1");
				veldeViklateList.Add(list, list.Name);
				
				
				//Metrika
				metricsConverterList = new ArrayList();
				
				MetricConverter metricConverter = new MetricConverter("inch", "cm", 2.54d, 0d, false, false);
				metricsConverterList.Add(metricConverter);
				metricConverter = new MetricConverter("°F", "°C", 0.555555d, -17.777778d, false, false);
				metricsConverterList.Add(metricConverter);
				metricConverter = new MetricConverter("°C", "°F", 1.8d, 32d, false, false);
				metricsConverterList.Add(metricConverter);
				
				//Forras szocucc tablaba
				translationSource = new ListContainer();
				
				// The same key is added to both the source and the destination tables, which pairs
				// one alternation list in each by name.
				list = new ListContainer();
				list.Name = "#month#";
				list.Add("January|February|March|Apr$l");
				translationSource.Add(list, list.Name);
				
				//Destinacio szocucc tablaba
				translationDest = new ListContainer();
				
				list = new ListContainer();
				list.Name = "#month#";
				list.Add("Január|Február|Március|Áprili$");
				translationDest.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "#evszak#";
				list.Add("Winter|Autumn");
				translationSource.Add(list, list.Name);
				
				list = new ListContainer();
				list.Name = "#evszak#";
				list.Add("Tél|Ősz");
				translationDest.Add(list, list.Name);
				
				//regexes
				translationRegexExtensionNames = new ListContainer();
				
				list = new ListContainer();
				// Stored in the same name-plus-single-item form as the word lists.
				list.Name = "#penznem#";
				list.Add(@"$|�|Ft");
				translationRegexExtensionNames.Add(list, list.Name);
			}
			
			

			public ListContainer VeldeViklateList
			{
				get
				{
					return veldeViklateList;
				}
				set
				{
					veldeViklateList = value;
				}
			}

			/// <summary>
			/// MetricConverter
			/// </summary>
			public ArrayList MetricsConverterList
			{
				get
				{
					return metricsConverterList;
				}
				set
				{
					metricsConverterList = value;
				}
			}

			public ListContainer TranslationSource
			{
				get
				{
					return translationSource;
				}
				set
				{
					translationSource = value;
				}
			}

			public ListContainer TranslationDest
			{
				get
				{
					return translationDest;
				}
				set
				{
					translationDest = value;
				}
			}

			public ListContainer RegexExtensionNames
			{
				get
				{
					return translationRegexExtensionNames;
				}
				set
				{
					translationRegexExtensionNames = value;
				}
			}

			#region TimeStamping	
			// Implementation of the IDataWithTimestamp interface
			public DateTime Timestamp { get; set; }

			public object Data
			{
				// Returns the instance itself, so the timestamped holder and its payload are the
				// same object.
				get { return this; }
			}
			#endregion
		}
	}
}
