using System;
using System.Linq;
using System.Text;
using RentaZo.QAInterfaces;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using System.Drawing;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Measures the rendered width of the target text with the font, size and limit taken from the
    /// first reviewer comment that matches a configured rule.
    /// </summary>
    class PixelLength : QACheckerBase
    {
		public PixelLength(ProblemNameRegistry reg)
		{
			reg.Add((int)QAIssueItem.Id.PixelLengthExceeds, QADefaultSeverity.Warning_CanChange);
			reg.Add((int)QAIssueItem.Id.PixelLengthSizeInfoNotFound, QADefaultSeverity.Warning_CanChange);
			reg.Add((int)QAIssueItem.Id.PixelLengthFailToMeasure, QADefaultSeverity.Warning_CanChange);
		}
		
		public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			QAConfigurations qaConfig = ie.Config;
			Segment trgSegment = unit.Target;
			

			foreach (var rule in qaConfig.PixelLengthChecker_Rules)
			{
				// Only the first rule with a matching comment is applied; the method returns after
				// it whether or not measuring succeeded.
				string commentText = PixelLengthHelper.GetCommentTextWhichMatchRule(rule, unit.Comments);
				if (commentText != null)
				{ 
					// Any parse, font or measuring failure lands in the catch and can raise a
					// fail-to-measure warning instead of an exception.
					try
					{
						FontStyle fs = PixelLengthHelper.GetFontStyle(rule);
						string ff = PixelLengthHelper.GetFontFace(commentText, rule);
						float fontSize = PixelLengthHelper.GetFontSize(commentText, rule);
						float lengthLimit = PixelLengthHelper.GetLengthLimit(commentText, rule);

						if (!PixelLengthHelper.DoesFontExist(ff, fs))
						{
							throw new Exception("Font not exists");
						}

						float measuredLength = PixelLengthHelper.CalculateWidth(trgSegment.FinalView.PlainText, ff, fs, fontSize, rule.FontSizeUnit, rule.LengthLimitUnit);
						if (measuredLength > lengthLimit)
						{
							string ml = String.Format("{0} {1}", measuredLength, PixelLengthHelper.SizeUnit2String(rule.LengthLimitUnit).ToLower());
							string ll = String.Format("{0} {1}", lengthLimit, PixelLengthHelper.SizeUnit2String(rule.LengthLimitUnit).ToLower());
							ewr.Add((int)QAIssueItem.Id.PixelLengthExceeds, 6, new string[] {ml, ll}, 
							        !qaConfig.PixelLengthChecker_WarningsCannotBeIgnored_Enabled, CharIndex.Invalid, 0, trgSegment.GetHashCode(), false, null, true, false);
						}
					}
					catch (Exception)
					{
						if (qaConfig.PixelLengthChecker_GenFailToMeasureWarning_Enabled)
						{
							ewr.Add((int)QAIssueItem.Id.PixelLengthFailToMeasure, 6,
							        null, 
							        !qaConfig.PixelLengthChecker_WarningsCannotBeIgnored_Enabled, CharIndex.Invalid, 0, trgSegment.GetHashCode(), false, null, false, false);
						}
					}
					return;
				}
			}
			// Reached only when no rule matched any comment.
			if (qaConfig.PixelLengthChecker_GenSizeInfoNotFoundWarning_Enabled)
			{
				ewr.Add((int)QAIssueItem.Id.PixelLengthSizeInfoNotFound, 6, null,
				        !qaConfig.PixelLengthChecker_WarningsCannotBeIgnored_Enabled, CharIndex.Invalid, 0, trgSegment.GetHashCode(), false, null, false, false);
			}
			
			
		}
		
		public override bool Enabled(QAConfigurations qaConfig)
		{
			return qaConfig.IsPixelLengthCheckEnabled;
		}

		public override bool FastProvider { get => false; } 
    }

	public static class PixelLengthHelper
	{
		/// <summary>
		/// Font size is parsed with this culture, so "10.5" reads the same on any system; the
		/// length limit uses the current culture.
		/// </summary>
		private static readonly System.Globalization.CultureInfo usaCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en");


		/// <summary>
		/// Checks whether the given fontFace is supports the given style.
		/// </summary>
		/// <param name="fontFamilyName">Name of the font family, it will used as fontFace in the measurement process.</param>
		/// <param name="fontStyle">Style of the font. It must be supported with the font family otherwise methods returns with false.</param>
		/// <returns>Returns true if the font exists</returns>
		public static bool DoesFontExist(string fontFamilyName, System.Drawing.FontStyle fontStyle)
		{
			bool ret;
			try
			{
				using (System.Drawing.FontFamily ff = new System.Drawing.FontFamily(fontFamilyName))
				{
					ret = ff.IsStyleAvailable(fontStyle);
				}
			}
			catch (System.ArgumentException)
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Generates a FontStyle from the given rule.
		/// </summary>
		/// <param name="rule">FontStyle written in this rule is used.</param>
		public static FontStyle GetFontStyle(PixelLengthRuleOptions rule)
		{
			switch (rule.Style)
			{
				case PixelLengthRuleOptions.FontStyle.Regular:
					return FontStyle.Regular;
				case PixelLengthRuleOptions.FontStyle.Bold:
					return FontStyle.Bold;
				case PixelLengthRuleOptions.FontStyle.Italic:
					return FontStyle.Italic;
				default:
					// Any other style value maps to bold italic.
					return FontStyle.Bold | FontStyle.Italic;
			}
		}

		/// <summary>
		/// Extracts font face from the comment by given rule.
		/// </summary>
		/// <param name="commentText">Comment text where font face is specified.</param>
		/// <param name="rule">The comment is compared to the Regex written in this rule. If the Regex is match then ReplacementTemplate is used to extract the data.</param>
		/// <returns>Extracted font face</returns>
		public static string GetFontFace(string commentText, PixelLengthRuleOptions rule)
		{
			Regex r = getRegex(rule.Regex);
			// The rule's template fields are replacement patterns applied to the whole comment,
			// e.g. "$1" with the regex "Font: (\w+)" on "Font: Arial" gives "Arial".
			return r.Replace(commentText, rule.FontFace);
		}

		/// <summary>
		/// Extracts length limit from the comment by given rule.
		/// </summary>
		/// <param name="commentText">Comment text where length limit is specified.</param>
		/// <param name="rule">The comment is compared to the Regex written in this rule. If the Regex is match then ReplacementTemplate is used to extract the data.</param>
		/// <returns>Extracted length limit</returns>
		public static float GetLengthLimit(string commentText, PixelLengthRuleOptions rule)
		{
			Regex r = getRegex(rule.Regex);
			return float.Parse(r.Replace(commentText, rule.LengthLimit));
		}
		
		/// <summary>
		///  Extracts font size from the comment by given rule.
		/// </summary>
		/// <param name="commentText">Comment text where font size is specified.</param>
		/// <param name="rule">The comment is compared to the Regex written in this rule. If the Regex is match then ReplacementTemplate is used to extract the data.</param>
		/// <returns>Extracted font size</returns>
		public static float GetFontSize(string commentText, PixelLengthRuleOptions rule)
		{
			Regex r = getRegex(rule.Regex);
			return float.Parse(r.Replace(commentText, rule.FontSize), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, usaCultureInfo);
		}

		/// <summary>
		/// Determines whether the comment matches the rule or not.
		/// </summary>
		/// <param name="rule">The comment is compared to the Regex written in this rule.</param>
		/// <param name="comments">Collection of comments to be tested against the given rule.</param>
		/// <returns>The text of the matching comment. If no comment matches, the return value is null.</returns>
		public static string GetCommentTextWhichMatchRule(PixelLengthRuleOptions rule, System.Collections.ObjectModel.ReadOnlyCollection<Comment> comments)
		{
			Regex r = getRegex(rule.Regex);
			foreach (var comment in comments.Where(c => !c.IsDeleted && c.AppliesTo == CommentAppliesTo.Target && c.Category == (int)CommentCategory.NotSpecified))
			{
				string commentText = comment.Text;
				Match m = r.Match(commentText);
				// The regex is anchored to the whole comment, so a non-empty match means the
				// entire comment matched.
				if (m.Value != string.Empty)
				{
					return commentText;
				}
			}
			return null;
		}

		/// <summary>
		/// Calculates the width of the given text. Arguments defines the style of the text.
		/// </summary>
		public static float CalculateWidth(string text, string fontFace, FontStyle fontStyle, float fontSize, PixelLengthRuleOptions.SizeUnit fontSizeUnit, PixelLengthRuleOptions.SizeUnit widthUnit)
		{
			// Measuring is done in points; with the Pixel unit, 12 pixels become 12 / (96/72) = 9
			// points.
			float fsc = ConvertSizeUnit(fontSize, fontSizeUnit, PixelLengthRuleOptions.SizeUnit.Point);
			using (System.Drawing.Font f = new System.Drawing.Font(fontFace, fsc, fontStyle, GraphicsUnit.Point))
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				// GenericTypographic and an unlimited layout width keep padding and wrapping out of
				// the measured width.
				return ConvertSizeUnit(graphics.MeasureString(text, f, Int32.MaxValue, System.Drawing.StringFormat.GenericTypographic).Width, PixelLengthRuleOptions.SizeUnit.Point, widthUnit);
			}
		}
		
		/// <summary>
		/// Converts the given value to the given unit.
		/// </summary>
		/// <param name="value">Value to be converted.</param>
		/// <param name="oldUnit">Unit of the input.</param>
		/// <param name="newUnit">Output's unit</param>
		public static float ConvertSizeUnit(float value, PixelLengthRuleOptions.SizeUnit oldUnit, PixelLengthRuleOptions.SizeUnit newUnit)
		{
			// Converts to points first, then from points to the target unit; any unit not listed
			// is taken as twips, at 20 per point.
			float size = value;
			switch (oldUnit)
			{
				case PixelLengthRuleOptions.SizeUnit.Pixel:
					size /= 96f / 72f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Millimeter:
					size /= 1 / 2.83464567f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Inch:
					size /= 1 / 72f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Point:
					break;
				default:
					size /= 20f;
					break;
			}
			switch (newUnit)
			{
				case PixelLengthRuleOptions.SizeUnit.Pixel:
					size *= 96f / 72f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Millimeter:
					size *= 1 / 2.83464567f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Inch:
					size *= 1 / 72f;
					break;
				case PixelLengthRuleOptions.SizeUnit.Point:
					break;
				default:
					size *= 20f;
					break;
			}
			return size;
		}

		/// <summary>
		/// Returns a user-friendly string representation of the given SizeUnit.
		/// </summary>
		/// <param name="su">The unit whose string representation is requested.</param>
		/// <returns>String representation of the given SizeUnit</returns>
		public static string SizeUnit2String(PixelLengthRuleOptions.SizeUnit su)
		{
			switch (su)
			{
				case PixelLengthRuleOptions.SizeUnit.Point:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Point");
				case PixelLengthRuleOptions.SizeUnit.Pixel:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Pixel");
				case PixelLengthRuleOptions.SizeUnit.Millimeter:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Millimeter");
				case PixelLengthRuleOptions.SizeUnit.Inch:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Inch");
				default:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Twip");
			}
		}

		/// <summary>
		/// Returns a SizeUnit from the given user-friendly string.
		/// </summary>
		/// <returns>SizeUnit which represents the given string.</returns>
		public static PixelLengthRuleOptions.SizeUnit String2SizeUnit(string s)
		{
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Point"))) { return PixelLengthRuleOptions.SizeUnit.Point; }
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Pixel"))) { return PixelLengthRuleOptions.SizeUnit.Pixel; }
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Millimeter"))) { return PixelLengthRuleOptions.SizeUnit.Millimeter; }
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.SizeUnit.Inch"))) { return PixelLengthRuleOptions.SizeUnit.Inch; }
			return PixelLengthRuleOptions.SizeUnit.Twip;
		}

		/// <summary>
		/// Returns a user-friendly string representation of the given FontStyle.
		/// </summary>
		/// <returns>String representation of the given FontStyle</returns>
		public static string FontStyle2String(PixelLengthRuleOptions.FontStyle fs)
		{
			switch (fs)
			{
				case PixelLengthRuleOptions.FontStyle.Regular:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Regular");
				case PixelLengthRuleOptions.FontStyle.Bold:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Bold");
				case PixelLengthRuleOptions.FontStyle.Italic:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Italic");
				default:
					return Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.BoldItalic");
			}
		}

		/// <summary>
		/// Returns a FontStyle from the given user-friendly string.
		/// </summary>
		/// <returns>FontStyle which represents the given string.</returns>
		public static PixelLengthRuleOptions.FontStyle String2FontStyle(string s)
		{
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Regular"))) { return PixelLengthRuleOptions.FontStyle.Regular; }
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Bold"))) { return PixelLengthRuleOptions.FontStyle.Bold; }
			if (s.Equals(Common.RentaZoResourceManager.Instance.GetString("QA.PixelLength.FontStyle.Italic"))) { return PixelLengthRuleOptions.FontStyle.Italic; }
			return PixelLengthRuleOptions.FontStyle.BoldItalic;
		}

		private static Regex getRegex(string regex)
		{
			// Adds ^ and $ anchors when they are absent so the pattern must cover the whole
			// comment; an empty pattern throws from First().
			return new Regex((regex.First() != '^' ? "^" : String.Empty) + regex + (regex.Last() != '$' ? "$" : String.Empty));
		}
	}
}
