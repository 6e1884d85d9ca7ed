/*
 * Brings old serialized auto-translation settings into the current types. The binder maps three
 * type names from the TranslationEnvironment namespaces onto the like-named classes of this
 * namespace in the running assembly, so a formatter using it builds these classes. Each class's
 * Convert then copies its data into the TranslationEnvironment type. VeldeViklationData holds four
 * ListContainer collections and an ArrayList of MetricConverter, compares them by content, and can
 * fill itself with default or test values. MetricConverter keeps a linear conversion, value =
 * scale * quantity + offset, and lazily builds the regex and replacement text used to rewrite a
 * number with its unit.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.Common.Framework;
using RentaZo.TranslationEnvironment.VeldeViklation;

namespace RentaZo.Project.Migration
{
	public class BinderVeldeViklationData : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Any other type name passes through unchanged with the given assembly. Type.GetType
		/// returns null when the combined name cannot be resolved.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			switch (typeName)
			{
				case "RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData":
					typeName = "RentaZo.Project.Migration.VeldeViklationData";
					assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
					break;

				case "RentaZo.TranslationEnvironment.ListContainer":
					typeName = "RentaZo.Project.Migration.ListContainer";
					assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
					break;

				case "RentaZo.TranslationEnvironment.VeldeViklation.MetricConverter":
					typeName = "RentaZo.Project.Migration.MetricConverter";
					assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
					break;

				default:
					break;
			}
			return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
		}
	}
	/// <summary>
	/// A bejárt/beolvasott auto-translation dokumentum eredményeinek tárolására
	/// szolgáló osztály.
	/// </summary>
	[Serializable]
	public class VeldeViklationData
	{
		private ListContainer veldeViklateList = new ListContainer();
		private ListContainer translationDest = new ListContainer();
		private ListContainer translationSource = new ListContainer();
		private ArrayList metricsConverterList = new ArrayList();

		private ListContainer translationRegexExtensionNames = new ListContainer();

		/// <summary>
		/// Each ListContainer is copied through its own Convert, and each converter goes into a
		/// fresh ArrayList. An element of metricsConverterList that is not a MetricConverter throws
		/// InvalidCastException in the loop.
		/// </summary>
		public RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData Convert()
		{
			RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData atd = new RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData();
			atd.VeldeViklateList = this.veldeViklateList.Convert();
			atd.RegexExtensionNames = this.RegexExtensionNames.Convert();
			atd.TranslationSource = this.TranslationSource.Convert();
			atd.TranslationDest = this.TranslationDest.Convert();
			atd.MetricsConverterList = new ArrayList();
			foreach(MetricConverter mcn in this.metricsConverterList)
			{
				atd.MetricsConverterList.Add(mcn.Convert());
			}

			return atd;
		}
		/// <summary>
		/// Replaces only the converter list with three entries and leaves the four ListContainer
		/// collections as they were. Example for °F to °C: 212 * 0.555555 - 17.777778 = 99.999882.
		/// </summary>
		public void CreateDefaultData(RentaZo.Common.LanguagePair languagePair)
		{
			metricsConverterList = new ArrayList();
			MetricConverter mc = new MetricConverter("inch","cm",2.54,0,false,false);
			metricsConverterList.Add(mc);
			mc = new MetricConverter("°F","°C",0.555555,-17.777778,false,false);
			metricsConverterList.Add(mc);
			mc = new MetricConverter("°C","°F",1.8,32, false,false);
			metricsConverterList.Add(mc);
		}
		/// <summary>
		/// Rebuilds every collection with sample entries. Each veldeViklateList entry is keyed by
		/// its Name, a regex whose #...# tokens are also the Names of entries in translationSource,
		/// translationDest or translationRegexExtensionNames. Each entry holds one replacement
		/// string that uses $n group references; for example "(a)(n)" with "$2$1" puts the second
		/// group before the first.
		/// </summary>
		public void CreateTestData()
		{
			ListContainer lc = new ListContainer();
			// auto translate list
			veldeViklateList = new ListContainer();
			lc = new ListContainer();
			lc.Name = @"(\d(\d)*) (#month#) (\d\d\d\d)";
			lc.Add(@"($4.) $3 $1.");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#month#) and (#penznem#)";
			lc.Add(@"$2 and $1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#month#) and (#month#)";
			lc.Add(@"$2 and $1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#month#)";
			lc.Add(@"$1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#evszak#) (of)* (\d\d\d\d)";
			lc.Add(@"$3. $1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#evszak#)";
			lc.Add(@"$1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(#penznem#)((\d+)((\.\d*)(\,\d*))*)";
			lc.Add(@"$2$1");
			veldeViklateList.Add(lc,lc.Name);

			lc = new ListContainer();
			lc.Name = @"(a)(n)";
			lc.Add(@"$2$1");
			veldeViklateList.Add(lc,lc.Name);

			// metrics converters
			metricsConverterList = new ArrayList();
			MetricConverter mc = new MetricConverter("inch","cm",2.54,0,false,false);
			metricsConverterList.Add(mc);
			mc = new MetricConverter("°F","°C",0.555555,-17.777778,false,false);
			metricsConverterList.Add(mc);
			mc = new MetricConverter("°C","°F",1.81,32, false,false);
			metricsConverterList.Add(mc);

			// translation source
			translationSource = new ListContainer();
			lc = new ListContainer();
			lc.Name = @"#month#";
			lc.Add(@"January|February|March|Apr$l");
			translationSource.Add(lc, lc.Name);
			// translation dest
			translationDest = new ListContainer();
			lc = new ListContainer();
			lc.Name = @"#month#";
			lc.Add(@"Január|Február|Március|Áprili$");
			translationDest.Add(lc, lc.Name);

			// translation source
			lc = new ListContainer();
			lc.Name = @"#evszak#";
			lc.Add(@"Winter|Autumn");
			translationSource.Add(lc, lc.Name);
			// translation dest
			lc = new ListContainer();
			lc.Name = @"#evszak#";
			lc.Add(@"Tél|Ősz");
			translationDest.Add(lc, lc.Name);

			// regex extension names
			translationRegexExtensionNames = new ListContainer();
			lc=new ListContainer();
			lc.Name = @"#penznem#";
			lc.Add(@"$|€|Ft");
			translationRegexExtensionNames.Add(lc, lc.Name);

		}
		#region properties

		public ListContainer VeldeViklateList
		{
			get
			{
				return this.veldeViklateList;
			}
			set
			{
				this.veldeViklateList = value;
			}
		}
		
		public ArrayList MetricsConverterList
		{
			get
			{
				return this.metricsConverterList;
			}
			set
			{
				this.metricsConverterList = value;
			}
		}
		
		public ListContainer TranslationSource
		{
			get
			{
				return this.translationSource;
			}
			set
			{
				this.translationSource = value;
			}
		}
		
		public ListContainer TranslationDest
		{
			get
			{
				return this.translationDest;
			}
			set
			{
				this.translationDest = value;
			}

		}
		
		public ListContainer RegexExtensionNames
		{
			get
			{
				return this.translationRegexExtensionNames;
			}
			set
			{
				this.translationRegexExtensionNames = value;
			}
		}

		/// <summary>
		/// Egyenlőséget vizsgáló függvény
		/// </summary>
		/// <param name="obj">a másik elem;</param>
		/// <returns>Egyenlő-e a kettő</returns>
		public override bool Equals(object obj)
		{
			// Two objects are equal when all four ListContainer collections match through EqualsLC
			// and the converter lists match through EqualsMetrics. Null or an object of another
			// type gives false.
			VeldeViklationData veldeViklationData = obj as VeldeViklationData;
			if (veldeViklationData == null)
				return false;

			return
				this.VeldeViklateList.EqualsLC(veldeViklationData.VeldeViklateList) &&
				this.RegexExtensionNames.EqualsLC(veldeViklationData.RegexExtensionNames) &&
				this.TranslationDest.EqualsLC(veldeViklationData.TranslationDest) &&
				this.TranslationSource.EqualsLC(veldeViklationData.TranslationSource) &&
				EqualsMetrics(veldeViklationData.MetricsConverterList);
		}

		/// <summary>
		/// A hosszokra vonatkozó egyenlőségvizsgálatot végző rutin.
		/// </summary>
		private bool EqualsMetrics(ArrayList otherList)
		{
			// Order does not matter: the counts must agree, and each converter here needs an equal
			// one somewhere in otherList. Duplicates are not paired off, so with equal counts [A,
			// A] matches [A, B].
			if (this.metricsConverterList.Count != otherList.Count)
			{
				return false;
			}
			foreach (MetricConverter thisLength in this.metricsConverterList)
			{
				bool found = false;
				foreach (MetricConverter otherLength in otherList)
				{
					if (thisLength.Equals(otherLength))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}
	[Serializable]
	public class MetricConverter
	{
		string source;
		string dest;
		double scale;
		double offset;
		bool sourceInversion;
		bool targetInversion;

		/// <summary>
		/// This field is not serialized, so it is null after deserialization and getRegex rebuilds
		/// it on first use.
		/// </summary>
		[NonSerialized]
		Regex metricRegex;

		public MetricConverter(string source, string dest, double scale, double offset, bool sourceInversion, bool targetInversion)
		{
			this.source = source;
			this.dest = dest;
			this.scale = scale;
			this.offset = offset;
			this.sourceInversion = sourceInversion;
			this.targetInversion = targetInversion;
		}
		public RentaZo.TranslationEnvironment.VeldeViklation.MetricConverter Convert()
		{
			RentaZo.TranslationEnvironment.VeldeViklation.MetricConverter mc = new RentaZo.TranslationEnvironment.VeldeViklation.MetricConverter(
				this.source,this.dest,this.scale,this.offset,this.sourceInversion,this.targetInversion);           
			return mc;
		}

		/// <summary>
		/// source is spliced in as regex text without escaping. With sourceInversion the unit comes
		/// first and the groups are 1 unit, 2 spaces, 3 number. Otherwise the groups are 1 number,
		/// 2 to 5 its digit and separator parts, 6 spaces, 7 unit. getReplacePattern depends on
		/// these group numbers.
		/// </summary>
		private void generateRegex()
		{

			if (sourceInversion)
			{
				metricRegex = new Regex(@"(" + this.source + ")([ ]*)((\\d+)((\\.\\d*)(\\,\\d*))*)", RegexOptions.Compiled);
			}
			else
			{
				metricRegex = new Regex(@"((\d+)((\.\d*)(\,\d*))*)([ ]*)(" + this.source + ")", RegexOptions.Compiled);
			}
		}

		public Regex getRegex()
		{
			if (metricRegex == null)
			{
				generateRegex();
			}
			return metricRegex;
		}

		public string getReplacePattern(Match M)
		{
			string ret = "";
			double num;
			if (sourceInversion)
			{
				num = System.Convert.ToDouble(M.Groups[3].Value);
				double translated = num * this.scale + this.offset;
				if (targetInversion)
				{
					ret = this.dest + "$2\uE000" + translated.ToString("N");
				}
				else
				{
					ret = translated.ToString("N") + "$2" + dest;
				}
			}
			else
			{
				num = System.Convert.ToDouble(M.Groups[1].Value);
				double translated = num * this.scale + this.offset;
				if (targetInversion)
				{
					ret = this.dest + "$6\uE000" + translated.ToString("N");
				}
				else
				{
					ret = translated.ToString("N") + "$6" + dest;
				}
			}
			return ret;
		}

		/// <summary>
		/// Uses the same formula as getReplacePattern without any text handling. For °C to °F, 100
		/// gives 1.8 * 100 + 32 = 212.
		/// </summary>
		public double Convert(double quantity)
		{
			return this.scale * quantity + this.offset;
		}

		public string Source
		{
			get
			{
				return source;
			}
		}

		public string Dest
		{
			get
			{
				return dest;
			}
		}

		public double Offset
		{
			get
			{
				return offset;
			}
		}

		public double Scale
		{
			get
			{
				return scale;
			}
		}

		public bool SourceInversion
		{
			get
			{
				return sourceInversion;
			}
		}

		public bool TargetInversion
		{
			get
			{
				return targetInversion;
			}
		}

		/// <summary>
		/// All six fields must match, and the two doubles are compared exactly.
		/// </summary>
		public override bool Equals(object obj)
		{
			MetricConverter otherConverter = obj as MetricConverter;
			if (otherConverter == null)
			{
				return false;
			}
			return Dest == otherConverter.Dest && Offset == otherConverter.Offset && Scale == otherConverter.Scale && Source == otherConverter.Source && SourceInversion == otherConverter.SourceInversion && TargetInversion == otherConverter.TargetInversion;
		}

	}
}
