/*
 * Stores per-check severity overrides in a dictionary keyed by an int code, and returns a
 * caller-supplied default when a code has no override. XML serialization skips the dictionary and
 * instead writes it as Errors and Warnings code arrays, which are fed back through
 * SetUserDefinedSeverity on load. A second class holds a punctuation mark with its type and
 * required spacing, can copy itself, and compares all four fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Languages;

namespace RentaZo.QA
{
#pragma warning disable 1591
	[Serializable]
	public class QASeverityConfiguration
	{
		public bool HasAny => severities.Any();
        [NonSerialized]
        [XmlAnyElement]
        [OptionalField]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// Overwrites the default severity, regardless of whether it's specified. 
		/// </summary>
		public void SetUserDefinedSeverity(int generatorAndCheckCode, QASeverity severity) => severities[generatorAndCheckCode] = severity;

		/// <summary>
		/// Whether the user has specified a severity that overrides the default. 
		/// </summary>
		public bool TryGetUserDefinedSeverity(int generatorAndCheckCode, out QASeverity severity)
		{
			return severities.TryGetValue(generatorAndCheckCode, out severity);
		}

		public QASeverity GetEffectiveSeverity(int generatorAndCheckCode, QASeverity defaultSeverity)
		{
			// An override always wins: a code overridden to Warning returns Warning even when the
			// default passed in is Error.
			if (TryGetUserDefinedSeverity(generatorAndCheckCode, out QASeverity severity)) { return severity; }
			return defaultSeverity;
		}

		public static QASeverityConfiguration Default() => new QASeverityConfiguration();

		#region xml serialization

		[XmlIgnore]
		readonly private Dictionary<int, QASeverity> severities = new Dictionary<int, QASeverity>();

		/// <summary>
		/// Only Error and Warning overrides are serialized, through these two arrays. On load, a
		/// code listed twice ends with whichever severity was set last.
		/// </summary>
		public int[] Errors { get { return getCodesForSerialization(QASeverity.Error); } set { setCodesWithSeverity(QASeverity.Error, value); } }

		public int[] Warnings { get { return getCodesForSerialization(QASeverity.Warning); } set { setCodesWithSeverity(QASeverity.Warning, value); } }

		private void setCodesWithSeverity(QASeverity severity, int[] codes)
		{
			// An absent array leaves existing overrides unchanged.
			if (codes == null) {
				return;
			}

			foreach (int code in codes) {
				this.SetUserDefinedSeverity(code, severity);
			}
		}

		/// <summary>
		/// Builds a new array on each call, so changing the returned array does not change the
		/// configuration.
		/// </summary>
		private int[] getCodesForSerialization(QASeverity severity) => this.severities.Where(x => x.Value == severity).Select(x => x.Key).ToArray();

		#endregion
	}

	[Serializable]
	[XmlType(TypeName = "PunctuationMark")]
	public class QAPunctuationMark : ICloneable
	{
		public char Mark;
		public PunctuationMarkTypes MarkType;
		public SpaceUsage SpaceBefore;
		public SpaceUsage SpaceAfter;

		public QAPunctuationMark(char mark, PunctuationMarkTypes markType, SpaceUsage spaceBefore, SpaceUsage spaceAfter)
		{
			this.Mark = mark;
			this.MarkType = markType;
			this.SpaceBefore = spaceBefore;
			this.SpaceAfter = spaceAfter;
		}

		/// <summary>
		/// XmlSerializer needs this parameterless constructor.
		/// </summary>
		public QAPunctuationMark()
		{
		}

		public object Clone()
		{
			return new QAPunctuationMark(this.Mark, this.MarkType, this.SpaceBefore, this.SpaceAfter);
		}

		/// <summary>
		/// Two marks match only when the character, type and both spacing rules are equal. The
		/// argument must not be null.
		/// </summary>
		public bool IsSameMark(QAPunctuationMark mark)
		{
			if (mark.MarkType != this.MarkType) return false;
			if (mark.Mark != this.Mark) return false;
			if (mark.SpaceAfter != this.SpaceAfter) return false;
			if (mark.SpaceBefore != this.SpaceBefore) return false;
			return true;
		}
	}
#pragma warning restore 1591
}
