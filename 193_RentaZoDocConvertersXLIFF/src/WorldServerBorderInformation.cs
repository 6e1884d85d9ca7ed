using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLIFF
{
	/// <summary>
	/// Saves and loads WorldServer-specific information in XLIFF document.
	/// </summary>
	class WorldServerBorderInformation
	{
		public string Translation_Status { get; private set; }

		public int Max_segment_length { get; private set; }

		public int Tm_score { get; private set; }

		public string Match_quality { get; private set; }

		public string Translation_type { get; private set; }

		public bool Lock_status { get; private set; }

		public List<EmbeddedFuzzyExactMatch> EmbeddedMatchList { get; private set; }

		public int Target_hash { get; private set; }

		public string Transunit_id { get; private set; }

		private WorldServerBorderInformation()
		{
		}

		/// <summary>
		/// Extract WorldServer-specific information from the translation unit.
		/// </summary>
		/// <param name="tu">trans-unit from XLIFF that contains the WS specific information</param>
		/// <param name="wsbi">the extracted information will be set to this variable</param>
		/// <param name="iwsAbbrev">abbreviation of inteletran's namespace string in XLIFF namespace convention</param>
		/// <param name="progressContext">for reporting warnings to the user</param>
		internal static void ProcessTransUnitImport(TransUnit tu, out WorldServerBorderInformation wsbi, string iwsAbbrev, IProgressContext progressContext, int targetHash, string currentTransUnitID, NativeCodeImportOptions nativeCodeImportOptions, bool prefixInlineTags)
		{
			wsbi = new WorldServerBorderInformation();
			// This placeholder text is what the state mappings match when the unit carries no
			// translation_status, so it has to stay equal to the mapping key.
			wsbi.Translation_Status = "(not specified)";

			var prop = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata", iwsAbbrev + ":status" }, "translation_status");
			if (prop != null)
			{
				wsbi.Translation_Status = prop;
			}

			// -1 means no length limit. A missing or non-positive max_segment_length keeps -1, and
			// a non-numeric value throws from int.Parse.
			wsbi.Max_segment_length = -1;
			prop = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata" }, "max_segment_length");
			if (prop != null && int.Parse(prop) > 0)
			{
				wsbi.Max_segment_length = int.Parse(prop);
			}

			prop = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata" }, "tm_score");
			wsbi.Tm_score = 0;
			if (prop != null)
			{
				try
				{
					// The score is floored to a whole percent after the dot is swapped for the
					// current culture's decimal separator, so "87.6" becomes 87 on any locale. A
					// value that does not parse leaves the score at 0 and only logs a warning.
					wsbi.Tm_score = (int)Math.Floor(double.Parse(prop.Replace(".", NumberFormatInfo.CurrentInfo.PercentDecimalSeparator)));
				}
				catch (FormatException)
				{
					string warning = RentaZoResourceManager.Instance.GetString("XLIFFConverter.WorldServer.InvalidTMScore");
					warning = string.Format(warning, prop);
					progressContext.LogWarning(warning);
				}
			}

			string match_quality_value = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata", iwsAbbrev + ":status" }, "match-quality");
			wsbi.Match_quality = (match_quality_value == null) ? "" : match_quality_value;
			// A guaranteed match that scores 100 is stored as 101. UpdateTranslationStates reads
			// 101 as an in-context exact match, because XLIFF 1.1 has no separate value for it.
			if (match_quality_value == "guaranteed" && wsbi.Tm_score == 100)
			{
				//merge with ICE funcitonality: xliff 1.1. does not support icematch
				wsbi.Tm_score = 101;
			}
			wsbi.Translation_type = "";
			prop = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata", iwsAbbrev + ":status" }, "translation_type");
			if (prop != null)
			{
				wsbi.Translation_type = prop;
			}
			wsbi.Lock_status = false;
			prop = GetAttribute(tu.UnitedRest, new List<string> { iwsAbbrev + ":segment-metadata", iwsAbbrev + ":status" }, "lock_status");
			if (prop != null)
			{
				wsbi.Lock_status = prop == "locked";
			}
			
			wsbi.EmbeddedMatchList = GetEmbeddedMatches(tu.UnitedRest, iwsAbbrev, nativeCodeImportOptions, prefixInlineTags);

			wsbi.Target_hash = targetHash;
			wsbi.Transunit_id = currentTransUnitID;
		}

		/// <summary>
		/// Searches recursively in the list of XLIFF elements for a given path. Returns the value of the first found attribute that has name 'attname'.
		/// </summary>
		/// <param name="rest">elements list</param>
		/// <param name="path">search path. 
		/// The function enters tags having name present at beginning of path. 
		/// At the end of path the function extracts the value of attribute having name 'attname' from the enclosed tag.</param>
		/// <param name="attname">name of attribute to be search for at the end of path</param>
		/// <returns>the value of the searched attribute</returns>
		private static string GetAttribute(List<XLIFFElement> rest, List<string> path, string attname)
		{
			// Counting runs before the name check. A begin tag is therefore at the top level when
			// the counter reads 1, and an end or standalone tag when it reads 0. Tags of the same
			// name nested deeper are ignored.
			if (path.Count == 1)
			{
				var name = path[0];
				int level = 0;
				for (int i = 0; i < rest.Count; ++i)
				{
					if (rest[i] is XLIFFCompositeMarkup)
						continue;
					if (rest[i] is XLIFFTag)
					{
						var t = rest[i] as XLIFFTag;
						if (t.Type == ExITagType.Open)
							++level;
						if (t.Type == ExITagType.Close)
							--level;
						if (t.Name == name)
						{
							if (((t.Type == ExITagType.Open) && (level == 1)) ||
								((t.Type == ExITagType.Close) && (level == 0)) ||
								((t.Type == ExITagType.OpenClose) && (level == 0)))
							{
								// Only the first matching top-level tag that actually carries the
								// attribute is returned. If none carries it, the result is null.
								if (t.HasAttribute(attname))
								{
									return t.GetAttributeValue(attname);
								}
							}
						}
					}
				}
			}
			else
			{
				// Every top-level span between a begin and end tag named path[0] is gathered into
				// one sublist, and the rest of the path is searched inside it. Composite markup is
				// never copied into the sublist.
				var name = path[0];
				var sublist = new List<XLIFFElement>();
				var open = false;
				var lvl = 0;
				for (int i = 0; i < rest.Count; ++i)
				{
					if (rest[i] is XLIFFCompositeMarkup)
						continue;

					if (rest[i] is XLIFFTag)
					{
						var t = rest[i] as XLIFFTag;
						if (t.Type == ExITagType.Open)
							++lvl;
						if (t.Type == ExITagType.Close)
							--lvl;
						if (t.Name == name)
						{
							if (((t.Type == ExITagType.Open) && (lvl == 1)) ||
								((t.Type == ExITagType.Close) && (lvl == 0)))
							{
								// The boundary tags themselves are left out of the sublist.
								// Everything between them, including nested tags, is kept.
								open = (t.Type == ExITagType.Open);
								continue;
							}
						}
					}
					if (open)
						sublist.Add(rest[i]);
				}
				return GetAttribute(sublist, path.GetRange(1, path.Count - 1), attname);
			}

			return null;
		}
		
		/// <summary>
		/// It takes the corresponding 'alt-trans' branches from the XLIFF and it creates widely
		/// used rentaZo embedded match structures.
		/// </summary>
		/// <param name="rest">elements list</param>
		/// <param name="iwsAbbrev">XLIFF field dictionary for the particular translation management system</param>
		/// <returns>The list of embedded matches. See EmbeddedFuzzyExactMatch.</returns>
		private static List<EmbeddedFuzzyExactMatch> GetEmbeddedMatches(List<XLIFFElement> rest, string iwsAbbrev, NativeCodeImportOptions nativeCodeImportOptions, bool prefixInlineTags)
		{
			var res = new List<EmbeddedFuzzyExactMatch>();
			for (int i = 0; i < rest.Count; ++i)
			{
				// Each top-level alt-trans begin starts a scan that runs to the matching alt-trans
				// end. The outer index i is advanced inside the scan, so a scanned branch is never
				// revisited.
				if ((rest[i] is XLIFFTag) && ((rest[i] as XLIFFTag).Name == "alt-trans") && ((rest[i] as XLIFFTag).Type == ExITagType.Open))
				{
					var altTransUnit = new List<XLIFFElement>();
					altTransUnit.Add(rest[i]);
					var source = new SegmentBuilder();
					var target = new SegmentBuilder();
					var modifiedBy = string.Empty;
					var modifiedOn = TimeStamp.UtcNow;

					var in_source = false;
					var in_target = false;
					var in_modified_by = false;
					var in_modified_date = false;

					while (i < rest.Count)
					{
						if (rest[i] is XLIFFCompositeMarkup)
						{
							
							var compTag = rest[i] as XLIFFCompositeMarkup;

							if (nativeCodeImportOptions == NativeCodeImportOptions.Mask)
							{
								var masked_tags = compTag.GetITagListForm(string.Empty, new List<string>());

								// Only the first tag expanded from the composite markup gets the
								// prefix.
								if (prefixInlineTags)
									XLIFFConverter.PrefixTag(masked_tags[0]);

								foreach (var tag in masked_tags)
								{
									var type = tag.Type == ExITagType.Open ? InlineTagTypes.Open :
										(tag.Type == ExITagType.Close ? InlineTagTypes.Close : InlineTagTypes.Empty);
									var atts = new List<AttrValPair>();
									foreach (var att in tag.Attributes)
									{
										atts.Add(new AttrValPair(att.Name, att.Value, false));
									}

									// Masked tags go into whichever of source or target is
									// currently open. Text outside both is dropped.
									if (in_source)
										source.AppendInlineTag(new InlineTag(type, tag.Name, atts.ToArray()));
									if (in_target)
										target.AppendInlineTag(new InlineTag(type, tag.Name, atts.ToArray()));
								}
							}
							else if (nativeCodeImportOptions == NativeCodeImportOptions.Interpret)
							{
								// This option should not reach this piece of code, check XlifConverter-import
								throw new Exception("Native code import options should be set to mask composite markup. Please contact support!");
							}
						}
						else if (rest[i] is XLIFFTag)
						{
							var xliffTag = rest[i] as XLIFFTag;
							switch (xliffTag.LocalName)
							{
								case "source":
									{
										if (xliffTag.Type == ExITagType.Open)
										{
											in_source = true;
										}
										else if (xliffTag.Type == ExITagType.Close)
										{
											in_source = false;
										}

										break;
									}
								case "target":
									{
										if (xliffTag.Type == ExITagType.Open)
										{
											in_target = true;
										}
										else if (xliffTag.Type == ExITagType.Close)
										{
											in_target = false;
										}

										break;
									}
								case "attribute":
									{
										if (xliffTag.Type == ExITagType.Open)
										{
											// Only the _tm_modified_by and _tm_modified_date
											// attribute elements are captured. Any attribute end
											// tag closes both captures.
											if (xliffTag.HasAttribute("name") && (xliffTag.GetAttributeValue("name") == "_tm_modified_by"))
												in_modified_by = true;
											if (xliffTag.HasAttribute("name") && (xliffTag.GetAttributeValue("name") == "_tm_modified_date"))
												in_modified_date = true;
										}

										if (xliffTag.Type == ExITagType.Close)
										{
											in_modified_by = false;
											in_modified_date = false;
										}
										break;
									}
								default:
									{
										if (in_source)
										{
											source.AppendInlineTag(createInlineTagFromXliffTag(rest[i] as XLIFFTag));
										}
										else if (in_target)
										{
											target.AppendInlineTag(createInlineTagFromXliffTag(rest[i] as XLIFFTag));
										}

										break;
									}
							}
						}
						else if (rest[i] is XLIFFText)
						{
							var text = rest[i] as XLIFFText;
							if (in_source)
								processXliffText(source, text);
							if (in_target)
								processXliffText(target, text);
							if (in_modified_by)
							{
								modifiedBy = text.Value;
							}
							if (in_modified_date)
							{
								try
								{
									var zeroPoint = new DateTime(1970, 1, 1, 0, 0, 0, 0);
									// The modified date is read as milliseconds since 1970-01-01,
									// so "1000" gives 00:00:01 that day. Unparsable text falls
									// back to the current UTC time.
									modifiedOn = new TimeStamp(zeroPoint.AddMilliseconds(Convert.ToDouble(text.Value, CultureInfo.InvariantCulture)));
								}
								catch
								{
									modifiedOn = TimeStamp.UtcNow;
								}
							}
						}
						++i;
						altTransUnit.Add(rest[i]);
						if ((rest[i] is XLIFFTag) && ((rest[i] as XLIFFTag).Name == "alt-trans") && ((rest[i] as XLIFFTag).Type == ExITagType.Close))
						{
							break;
						}
					}

					// The match-quality attribute holds the rate, and the origin attribute
					// supplies the origin string. The rate is normalised before parsing, so
					// "87,5%" becomes 87.5. A missing rate gives 0.
					var origin = GetAttribute(altTransUnit, new List<string> { "alt-trans" }, "match-quality");
					var mate = GetAttribute(altTransUnit, new List<string> { "alt-trans" }, "origin");
					// The status is looked up inside the status element nested in this alt-trans,
					// not on the alt-trans tag itself.
					var stat = GetAttribute(altTransUnit, new List<string> { "alt-trans", iwsAbbrev + ":status" }, "translation_status");
					var checkedMatch = new EmbeddedFuzzyExactMatch(source.ToSegment(), target.ToSegment(),
						mate == null ? "" : mate,
						origin == null ? 0 : (float)Convert.ToDouble(origin.Replace(",", ".").Replace("%", ""), CultureInfo.InvariantCulture),
						0,
						stat == null ? "" : stat, modifiedBy == null ? "" : modifiedBy, modifiedOn, "", "", null);
					res.Add(checkedMatch);
				}
			}

			return res;
		}

		/// <summary>
		/// Tabs and line breaks become standalone mq:ch tags that carry the character, so they
		/// survive as tags rather than text. A CR LF pair becomes one tag holding both characters.
		/// </summary>
		private static void processXliffText(SegmentBuilder segment, XLIFFText text)
		{
			for (int i = 0; i < text.Value.Length; ++i)
			{
				if (text.Value[i] == '\t')
				{
					var tag = new InlineTag(InlineTagTypes.Empty, "mq:ch", new[] { new AttrValPair("val", "\t", false) });
					segment.AppendInlineTag(tag);
					continue;
				}

				if (text.Value[i] == '\r' || text.Value[i] == '\n')
				{
					int count = 1;
					if (text.Value[i] == '\r' && i < text.Value.Length - 1 && text.Value[i + 1] == '\n')
						count = 2;

					var tag = new InlineTag(InlineTagTypes.Empty, "mq:ch", new[] { new AttrValPair("val", text.Value.Substring(i, count), false) });
					segment.AppendInlineTag(tag);

					// This skips the LF already placed in the CR LF tag.
					if (count == 2)
						++i;
				}
				else
				{
					segment.AppendString(text.Value[i].ToString(), null);
				}
			}
		}

		private static InlineTag createInlineTagFromXliffTag(XLIFFTag tag)
		{
			// End tags carry no attributes. Attributes are copied only for begin and standalone
			// tags.
			if (tag.Type == ExITagType.Close)
			{
				return new InlineTag(InlineTagTypes.Close, tag.Name, null);
			}

			var attrs = new List<AttrValPair>();
			foreach (XLIFFAtt attr in tag.Attributes)
			{
				attrs.Add(new AttrValPair(attr.Name, attr.Value, false));
			}

			return new InlineTag(tag.Type == ExITagType.OpenClose ? InlineTagTypes.Empty : InlineTagTypes.Open, tag.Name, attrs.ToArray());
		}

		/// <summary>
		/// Returns all attributes as list of ExAttrs that has to be saved at the border tag (first paragraph)
		/// </summary>
		internal IEnumerable<ExAttr> GetBorderAttributes()
		{
			var res = new List<ExAttr>();
			var att = new ExAttr();
			att.Name = "lock_status";
			att.TextHolderSegment = -1;
			att.Value = Lock_status.ToString();
			res.Add(att);
			att = new ExAttr();
			att.Name = "match_quality";
			att.TextHolderSegment = -1;
			att.Value = Match_quality.ToString();
			res.Add(att);
			att = new ExAttr();
			att.Name = "max_segment_length";
			att.TextHolderSegment = -1;
			att.Value = Max_segment_length.ToString();
			res.Add(att);
			att = new ExAttr();
			att.Name = "tm_score";
			att.TextHolderSegment = -1;
			att.Value = Tm_score.ToString();
			res.Add(att);
			att = new ExAttr();
			att.Name = "translation_Status";
			att.TextHolderSegment = -1;
			att.Value = Translation_Status.ToString();
			res.Add(att);
			att = new ExAttr();
			att.Name = "translation_type";
			att.TextHolderSegment = -1;
			att.Value = Translation_type.ToString();
			res.Add(att);

			if (EmbeddedMatchList.Count > 0)
			{
				int j = 0;
				foreach (var match in EmbeddedMatchList)
				{
					att = new ExAttr();
					// Matches are numbered from 0 with no gaps. The reader stops at the first
					// missing index.
					att.Name = "embedded_match_" + j.ToString();
					att.TextHolderSegment = -1;
					var buff = new ByteBuffer(256);
					((EmbeddedSegmentMatch)match).CompactSave(buff);
					// Position after saving is the number of bytes written. Reset rewinds the
					// buffer so exactly those bytes are read back and Base64 encoded.
					var length = buff.Position;
					buff.Reset();
					byte[] bytes = buff.ReadBytes(length);
					att.Value = System.Convert.ToBase64String(bytes);
					res.Add(att);
					j++;
				}
			}

			att = new ExAttr();
			att.Name = "target_hash";
			att.TextHolderSegment = -1;
			att.Value = Target_hash.ToString();
			res.Add(att);

			att = new ExAttr();
			att.Name = "transunit_id";
			att.TextHolderSegment = -1;
			att.Value = Transunit_id;
			res.Add(att);

			return res;
		}
		
		/// <summary>
		/// This method updates those parameters of the segments which are dependent from the translation status defined
		/// in the administration.
		/// </summary>
		internal static void UpdateTranslationStates(List<TranslationRowImpl> rows, int startIdx, int endIdx, BindingList<XliffStateRentaZoStateMapping> mappings, IEnumerable<AttrValPair> iwsatts, XLIFFConverterConfiguration xliffconfig)
		{
			XliffStateRentaZoStateMapping mapping = null;
			XLIFFTag tag = new XLIFFTag();
			foreach (AttrValPair att in iwsatts)
			{
				tag.Attributes.Add(new XLIFFAtt(att.Name, att.ValueString));
			}
			var status = tag.GetAttributeValue("translation_Status");
			for (int i = 0; i < mappings.Count; ++i)
			{
				if (mappings[i].XliffState == status)
				{
					mapping = mappings[i];
					break;
				}
			}
			// Every status must have an entry in the mappings list, otherwise the import stops
			// here.
			if (mapping == null)
				throw new ApplicationException("Translation state mapping missing for given state \"" + status + "\"");

			// Reference: http://www.xliff.org/oasis/specs/xliffspec_standard/xliffspec_standard.htm#xliff:target-chunk-type-values
			// xliff spec:
			// {
			//     Possible values are:
			//       • new – A target translation that needs attention (i.e., requires processing) by the translator. This is the default value when the attribute is absent.
			//       • needs-translation – A target translation that has not been translated yet and requires translation.
			//       • needs-l10n – A target translation that has not been localized yet and requires localization.
			//       • needs-adaptation – A target translation that has not been adapted yet and requires adaptation.
			//       • needs-review – A target localization that needs to be reviewed.
			//       • lang-tm-reserved / xliff-tm-reserved / tm-reserved (note: use of the first form is deprecated as of XLIFF 1.2)
			//        Indicates that the chunk is tm related, and has not been reviewed by the translator.
			//       • lang-tm-proposed* / xliff-tm-proposed* / tm-proposed* (note: use of the first form is deprecated as of XLIFF 1.2)
			//        Indicates that the chunk is tm related, and has been reviewed by the translator.
			//       • signed-off – A target translation or localization that has been approved.
			//       • translated – A target translation or localization has been completed (translated or localized) but has not been reviewed or approved.
			//       • final – A target translation or localization that has been translated, localized, reviewed, or approved.
			//       • needs-translation – A target translation that has not been translated yet and requires translation.
			//       • needs-localization – A target translation that has not been localized yet and requires localization.
			// }
			// from this architecture
			// {
			//   "translated", "final", "signed-off" = complete, "translated" can never come in XLIFF 1.2 because we do not export as such
			//                                                   "signed-off" cannot come from xliff 1.2 does not support tm-confirmed
			//                                                   "final" maps to tm-confirmed by WorldServer
			//   "needs-translation", "needs-localization", "new", "(not specified)" = needs-translation
			//   "needs-l10n" and "needs-adaptation" do not apply for WS
			//   "needs-review" = check
			//   "needs-translation", "needs-localization" = "worldserver translation status required"
			//   "lang-tm-reserved", "xliff-tm-reserved", "tm-reserved" = "worldserver new translation workflow state
			//   "lang-tm-proposed", "xliff-tm-proposed", "tm-proposed" = "worldserver new translation workflow state
			// }

			// in case the state is (not specified) and there is an exact match we need to set the state to confirmed
			// this is how IWS3 behaves for Paragraph Match
			var newState = TranslationStatusWrapper.ToCommonTranslatonState(mapping.RentaZoStateEnum);
			// These values are expected in the attributes written by GetBorderAttributes. A
			// missing or malformed value throws from Parse.
			var newMaxLength = int.Parse(tag.GetAttributeValue("max_segment_length"));
			var newLocked = Boolean.Parse(tag.GetAttributeValue("lock_status"));
			var newPercentValue = int.Parse(tag.GetAttributeValue("tm_score"));
			// An unspecified status with an in-context exact score of 101 is forced to state 1000,
			// which stands for a confirmed segment.
			if ((mapping.XliffState == "(not specified)") && (newPercentValue == 101))
			{
				newState = 1000;
			}

			var type = tag.GetAttributeValue("translation_type");
			// Overrides are applied by translation type after the mapping, so they take precedence
			// over both the mapped state and the stored score.
			switch (type)
			{
				case "manual_translation":
				{
					// overriding manual translations
					if (xliffconfig.OverrideMatchrateHuman)
						newPercentValue = xliffconfig.OverrideMatchrateHumanValue;
					if (xliffconfig.OverrideTranslationStateHuman)
						newState = TranslationStatusWrapper.ToCommonTranslatonState(xliffconfig.OverrideTranslationStateHumanValue);
					break;
				}
				case "machine_translation":
				case "machine_translation_mt":
				{
					// overriding machine translations
					if (xliffconfig.OverrideMatchrateMachine)
						newPercentValue = xliffconfig.OverrideMatchrateMachineValue;
					if (xliffconfig.OverrideTranslationStateMachine)
						newState = TranslationStatusWrapper.ToCommonTranslatonState(xliffconfig.OverrideTranslationStateMachineValue);
					break;
				}
			}

			string comment = null;
			if ((tag.GetAttributeValue("translation_Status") == "rejected") && (xliffconfig.AddCommentForRejectedSegments))
			{
				comment = "###" + xliffconfig.CommentForRejectedSegments + "###";
			}

			for (int i = startIdx; i <= endIdx; ++i)
			{
				rows[i].__Decoration.TranslationState = newState;
				rows[i].__Decoration.MaxLengthChars = newMaxLength;
				rows[i].__Decoration.Locked = newLocked;
				// A score of 0 or less leaves any existing inserted match on the row untouched.
				if (newPercentValue > 0)
					rows[i].__Decoration.InsertedMatch = new InsertedMatch(0, null, null, null, newPercentValue, 0, false, false, false, null, null);
				// The row is rebuilt from the modified decoration so that the list holds a new
				// instance carrying the updated values.
				rows[i] = new TranslationRowImpl(rows[i].Source, rows[i].Target, rows[i].Meta, rows[i].__Decoration);
			}
		}


		/// <summary>
		/// This method updates those parameters of the segments which are dependent from the translation status defined
		/// in the administration.
		/// </summary>
		internal static void UpdateTranslationStates(List<TranslationRowImpl> rows, EmbeddedMatchCollection embeddedMatches, int startIdx, int endIdx, BindingList<WorldServerStateRentaZoStateMapping> mappings, IEnumerable<AttrValPair> iwsatts, XLIFFConverterConfiguration xliffconfig)
		{
			WorldServerStateRentaZoStateMapping mapping = null;
			string otherNoneMapping = WorldServerTranslationStatusWrapper.TranslationStateToString(WorldServerTranslationStatusWrapper.TranslationState.NotSpecified);
			XLIFFTag tag = new XLIFFTag();
			foreach (AttrValPair att in iwsatts)
			{
				tag.Attributes.Add(new XLIFFAtt(att.Name, att.ValueString));
			}
			var status = tag.GetAttributeValue("translation_Status");
			// The scan stops at whichever comes first in the list: an entry equal to the status,
			// or the other/none entry. An other/none entry placed before the matching one
			// therefore wins.
			for (int i = 0; i < mappings.Count; ++i)
			{
				if (mappings[i].XliffState == status)
				{
					mapping = mappings[i];
					break;
				}
				if (mappings[i].XliffState == "other/none")
				{
					otherNoneMapping = WorldServerTranslationStatusWrapper.TranslationStateToString(mappings[i].RentaZoStateEnum);
					break;
				}
			}
			var tmScore = int.Parse(tag.GetAttributeValue("tm_score"));
			var matchQuality = (tag.HasAttribute("match_quality") ? tag.GetAttributeValue("match_quality") : "");
			var transType = (tag.HasAttribute("translation_type") ? tag.GetAttributeValue("translation_type") : "");
			var isLocked = Boolean.Parse(tag.GetAttributeValue("lock_status"));
			
			// Without a usable mapping the state is derived in a fixed order: the other/none
			// setting, then guaranteed, fuzzy, the machine translation types, manual translation,
			// a score of 100, and finally not started. Reordering these branches changes which
			// state wins.
			if ((mapping == null) || (mapping.RentaZoStateEnum == WorldServerTranslationStatusWrapper.TranslationState.NotSpecified))
			{
				if (otherNoneMapping != WorldServerTranslationStatusWrapper.TranslationStateToString(WorldServerTranslationStatusWrapper.TranslationState.NotSpecified))
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = otherNoneMapping;
				}
				else if ((matchQuality == "guaranteed"))
				{
					// A guaranteed match is raised to 101 whatever score was stored, and the ICE
					// options pick its state and lock.
					tmScore = 101;
					switch (xliffconfig.IceMatchOption)
					{
						case ExactMatchOptions.Reviewer1Confirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.Reviewer1Confirmed;
							break;
						}
						case ExactMatchOptions.Reviewer2Confirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.Proofread;
							break;
						}
						case ExactMatchOptions.TranslatorConfirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.ManuallyConfirmed;
							break;
						}
						case ExactMatchOptions.DontChange:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.PreTranslated;
							break;
						}
						default:
						{
							throw new Exception("Unexpected ICE Match option value!");
						}
					}
					if (xliffconfig.IceMatchLocked)
					{
						isLocked = true;
					}
				}
				else if (matchQuality == "fuzzy")
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = WorldServerTranslationStatusWrapper.PartiallyEdited;
				}
				else if (transType == "machine_translation")
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = WorldServerTranslationStatusWrapper.AssembledFromFragments;
				}
				else if (transType == "machine_translation_mt")
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = WorldServerTranslationStatusWrapper.MachineTranslated;
				}
				else if (transType == "manual_translation")
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = WorldServerTranslationStatusWrapper.PartiallyEdited;
				}
				else if (tmScore == 100)
				{
					// A plain 100 score uses the separate 100% options, and locks only if
					// HundredProcMatchLocked is set.
					switch (xliffconfig.HundredProcMatchOption)
					{
						case ExactMatchOptions.Reviewer1Confirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.Reviewer1Confirmed;
							break;
						}
						case ExactMatchOptions.Reviewer2Confirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.Proofread;
							break;
						}
						case ExactMatchOptions.TranslatorConfirmed:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.ManuallyConfirmed;
							break;
						}
						case ExactMatchOptions.DontChange:
						{
							mapping = new WorldServerStateRentaZoStateMapping();
							mapping.XliffState = "othe/none";
							mapping.RentaZoState = WorldServerTranslationStatusWrapper.PreTranslated;
							break;
						}
						default:
						{
							throw new Exception("Unexpected ICE Match option value!");
						}
					}
					if (xliffconfig.HundredProcMatchLocked)
					{
						isLocked = true;
					}
				}
				else
				{
					mapping = new WorldServerStateRentaZoStateMapping();
					mapping.XliffState = "othe/none";
					mapping.RentaZoState = WorldServerTranslationStatusWrapper.NotStarted;
				}
			}
			if (mapping == null)
				throw new ApplicationException("Translation state mapping missing for given state \"" + status + "\"");

			var newState = WorldServerTranslationStatusWrapper.ToCommonTranslatonState(mapping.RentaZoStateEnum);
			var newMaxLength = int.Parse(tag.GetAttributeValue("max_segment_length"));
			var newLocked = isLocked;
			var newPercentValue = tmScore;

			var embeddedMatchList = new List<EmbeddedSegmentMatch>();
			// This reads back the Base64 matches stored as embedded_match_0, embedded_match_1 and
			// so on, stopping at the first absent index.
			for (int j = 0; tag.HasAttribute("embedded_match_" + j.ToString()); j++)
			{
				string attVaue = tag.GetAttributeValue("embedded_match_" + j.ToString());
				byte[] bytes = System.Convert.FromBase64String(attVaue);
				var buff = new ByteBuffer(bytes);
				var embeddedMatch = new EmbeddedFuzzyExactMatch(buff);
				embeddedMatchList.Add(embeddedMatch);
			}
			
			for (int i = startIdx; i <= endIdx; ++i)
			{
				rows[i].__Decoration.TranslationState = newState;
				rows[i].__Decoration.MaxLengthChars = newMaxLength;
				rows[i].__Decoration.Locked = newLocked;
				if (newPercentValue > 0)
					rows[i].__Decoration.InsertedMatch = new InsertedMatch(0, null, null, null, newPercentValue, 0, false, false, false, null, null);
				rows[i] = new TranslationRowImpl(rows[i].Source, rows[i].Target, rows[i].Meta, rows[i].__Decoration);

				// Every row in the range gets the same list of embedded matches. The rebuilt row's
				// RowID is used as the key.
				embeddedMatches.RegisterMatches(rows[i].Meta.RowID, embeddedMatchList);
			}
		}
	}
}
