/*
 * Converts a number followed or preceded by a source unit into a destination unit, using the
 * linear formula value * scale + offset. A lazily built regex finds the number next to the source
 * unit, before or after it as sourceInversion decides. getReplacePattern turns one match into a
 * replacement string that holds the converted number and the destination unit, in the order
 * targetInversion picks. The compiled regex is not serialized, so getRegex rebuilds it on first
 * use after deserialization.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	[Serializable]
	public class MetricConverter
	{
		private string source;
		private string dest;
		private double scale;
		private double offset;
		private bool sourceInversion;
		private bool targetInversion;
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

		private void generateRegex()
		{
			if(this.sourceInversion == true)
			{
				// The source unit is inserted unescaped, so regex metacharacters in it act as
				// pattern syntax. In this unit-first form, group 2 holds the spaces and group 3
				// the whole number with its optional decimal part.
				this.metricRegex = new Regex("(" + this.source + ")([ ]*)((\\d+)(([.,]\\d+)?))", RegexOptions.Compiled);
			}
			else
			{
				// In the number-first form, group 1 is the whole number, group 5 the spaces and
				// group 6 the unit.
				this.metricRegex = new Regex("((\\d+)(([,.]\\d+)?))([ ]*)(" + this.source + ")", RegexOptions.Compiled);
			}
		}

		/// <summary>
		/// Returns the metricregex if it is generated, if not it generates it
		/// </summary>
		public Regex getRegex()
		{
			if(this.metricRegex == null)
			{
				this.generateRegex();
			}

			return this.metricRegex;
		}

		/// <summary>
		/// Generates the subtitution according to the match
		/// </summary>
		/// <param name="targetLangCode">ISO3 code</param>
		public string getReplacePattern(Match M, string targetLangCode)
		{
			// When no target language is given, the result is formatted with the thread's current
			// culture.
			CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
			
			// Iso3 code -> LocaleCode
			if (targetLangCode != null)
			{
				string localeCode = LanguageData.GetLocaleCodeFromIsoCode3Letter(targetLangCode);
				cultureInfo = new CultureInfo(localeCode);
			}

			// Allows up to ten decimals and drops trailing zeros, so 2.50 formats as "2.5" and 3.0
			// as "3".
			string numbFormat = "0.##########";
			string s = "";
			
			if (true == this.sourceInversion)
			{
				string ct1 = M.Groups[3].Value.Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				double d = System.Convert.ToDouble(ct1.Normalize(NormalizationForm.FormKC));
				double result = d * scale + offset;
				if (targetInversion == true)
				{
					// "$2" re-inserts the matched spacing when the pattern is used in a
					// replacement. U+E000 characters separate the unit, the spacing and the
					// number.
					s = dest + '\uE000' + "$2" + '\uE000' + result.ToString(numbFormat, cultureInfo);
				}
				else
				{
					s = result.ToString(numbFormat, cultureInfo) + '\uE000' + "$2" + '\uE000' + dest;
				}
			}
			else
			{
				string ct1 = M.Groups[1].Value.Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				double d = System.Convert.ToDouble(ct1.Normalize(NormalizationForm.FormKC));
				double result = d * scale + offset;
				if (targetInversion == true)
				{
					// The number-first regex captures its spacing in group 5, hence "$5" in this
					// branch.
					s = dest + '\uE000' + "$5" + '\uE000' + result.ToString(numbFormat, cultureInfo);
				}
				else
				{
					s = result.ToString(numbFormat, cultureInfo) + '\uE000' + "$5" + '\uE000' + dest;
				}
			}
			return s;
		}

		public double Convert(double quantity)
		{
			return scale * quantity + offset;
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
	}
}
