/*
 * Holds the VeldeViklation rule data: rules as containers whose Name is a pattern and whose single
 * item is its replacement, placeholder alternatives for source and target texts under shared
 * placeholder names, named regex extensions, and unit converters. A new instance has every
 * collection empty; CreateDefaultData replaces only the converters with three defaults, and
 * CreateTestData replaces all five collections with a fixed sample set. The properties hand out
 * and replace the live collections.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using RentaZo.Common;
using RentaZo.Common.Utils;

namespace RentaZo.TranslationEnvironment.VeldeViklation {
    [Serializable]
	public class VeldeViklationData2
	{
		/// <summary>
		/// Ezzel a hash-sel tudja az azonosítás megtörténni.
		/// </summary>
		ListContainer veldeViklateList = new ListContainer();
		/// <summary>
		/// Célstring
		/// </summary>
		ListContainer translationDest = new ListContainer();

		/// <summary>
		/// Forrás string
		/// </summary>
		ListContainer translationSource = new ListContainer();

        /// <summary>
        /// Holds MetricConverter objects, each built from a source unit, a target unit, two numbers
        /// and two flags.
        /// </summary>
        ArrayList metricsConverterList = new ArrayList();

		ListContainer translationRegexExtensionNames = new ListContainer();

        public VeldeViklationData2()
		{
		}

		/// <summary>
		/// languagePair isn't read, and the rules and placeholder lists are kept; building a new
		/// list on each call keeps repeated calls from adding duplicates.
		/// </summary>
		public void CreateDefaultData( LanguagePair languagePair )
		{
			this.metricsConverterList = new ArrayList();
			MetricConverter mc = new MetricConverter("inch", "cm",2.54,0,false, false );
			this.metricsConverterList.Add(mc);
			mc = new MetricConverter("°F", "°C",0.555555,-17.777778, false, false );
			this.metricsConverterList.Add(mc);
			// With 1.8, 100°C gives the exact 212°F.
			mc = new MetricConverter("°C", "°F",1.8,32, false, false );
			this.metricsConverterList.Add(mc);			
		}

		public void CreateTestData()
		{
			ListContainer container = new ListContainer();
			this.veldeViklateList = new ListContainer();

			container = new ListContainer();
			// Read as regex group references, $1 is the leading digits, $2 the nested digit, $3
			// the #month# placeholder and $4 the four digits, so the replacement puts the year
			// first, then the month, then the day.
			container.Name = "(\\d(\\d)*) (#month#) (\\d\\d\\d\\d)";
			container.Add("($4.) $3 $1.");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "(#month#) and (#penznem#)" ;
			container.Add("$2 and $1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "(#month#) and (#month#)" ;
			container.Add("$2 and $1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "(#month#)" ;
			container.Add("$1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "(#evszak#) (of)* (\\d\\d\\d\\d)" ;
			container.Add("$3. $1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "(#evszak#)" ;
			container.Add("$1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			// #penznem# has no source or target list; its alternatives are set in
			// RegexExtensionNames below.
			container.Name = "(#penznem#)((\\d+)((\\.\\d*)(\\,\\d*))*)" ;
			container.Add("$2$1");
			this.veldeViklateList.Add( container, container.Name );

			container = new ListContainer();
			// A rule needs no placeholder: this one swaps two literal letters.
			container.Name = "(a)(n)" ;
			container.Add("$2$1");
			this.veldeViklateList.Add( container, container.Name );

			this.metricsConverterList = new ArrayList();
			MetricConverter mc = new MetricConverter("inch", "cm",2.54,0,false, false );
			this.metricsConverterList.Add(mc);
			mc = new MetricConverter("°F", "°C",0.555555,-17.777778, false, false );
			this.metricsConverterList.Add(mc);
			mc = new MetricConverter("°C", "°F",1.81,32, false, false );
			this.metricsConverterList.Add(mc);			

			// The source and target alternatives of a placeholder are tied together by the same
			// name, here #month#.
			this.translationSource = new ListContainer();
			container = new ListContainer();
			container.Name = "#month#";
			container.Add("January|February|March|Apr$l");
			this.translationSource.Add( container, container.Name );

			this.translationDest = new ListContainer();
			container = new ListContainer();
			container.Name = "#month#";
			container.Add("Január|Február|Március|Áprili$");
			this.translationDest.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "#evszak#";
			container.Add("Winter|Autumn");
			this.translationSource.Add( container, container.Name );

			container = new ListContainer();
			container.Name = "#evszak#";
			container.Add("Tél|Ősz");
			this.translationDest.Add( container, container.Name );

			this.translationRegexExtensionNames = new ListContainer();
			container = new ListContainer();
			container.Name = "#penznem#";
			container.Add("$|€|Ft");
			this.translationRegexExtensionNames.Add( container, container.Name );

		}

		/// <summary>
		/// The getters return the stored containers themselves, so changes made through them change
		/// this object.
		/// </summary>
		public ListContainer VeldeViklateList 
		{
			get { return this.veldeViklateList; }
			set { this.veldeViklateList = value; }
		}

		public ArrayList MetricsConverterList
		{
			get { return this.metricsConverterList; }
			set { this.metricsConverterList = value; }
		}

		public ListContainer TranslationSource 
		{
			get { return this.translationSource; }
			set { this.translationSource = value; }
		}

		public ListContainer TranslationDest 
		{
			get { return this.translationDest; }
			set { this.translationDest = value; }
		}

		public ListContainer RegexExtensionNames 
		{
			get { return this.translationRegexExtensionNames; }
			set { this.translationRegexExtensionNames = value; }
		}
	}
}
