/*
 * Checks a translated segment against its source segment and against the XML filter configuration
 * used when its document was imported, and adds errors and warnings to the given collections.
 * ProcessSegment keeps the document and its config cached by document name across calls. It then
 * runs a fixed series of checks: required attributes, tag nesting, placeholder counts, characters
 * the document's encoding cannot hold, unknown tags and attributes, attribute translatability and
 * text-holder locations, per-name tag balance, and tag counts. Config-based checks run only when a
 * usable config was found, and several others only on export or when checking during translation
 * is on. The nested TagStackForSegment and TransAttLocations classes do the balance and location
 * comparisons.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework;
using RentaZo.Application;
using RentaZo.Translation;
namespace RentaZo.Project
{
	public class XmlSegmentInfoProvider : SegmentInfoProviderBase
	{
		/// <summary>
		/// Sets the provider id that is stamped on each SegmentInfo this class adds, and turns on
		/// the two registration flags held by the base class.
		/// </summary>
		public XmlSegmentInfoProvider(string projectDir, string lang)
			: base(projectDir, lang)
		{
			providerId = 2;
			registerSegmentChangeEvent = true;
			registerExportEvent = true;
		}
		/// <summary>
		/// td, config and lastdocname form a one-document cache. They are refreshed only when
		/// ProcessSegment gets a different document name than on the previous call, so consecutive
		/// segments of one document reuse the lookup.
		/// </summary>
		private TranslationDocument td = null;
		private DocumentConverterConfigurationBase config = null;
		private string lastdocname = null;
		/// <summary>
		/// Only appends to error and warnings and never clears them. It returns early only when no
		/// project is open. source and target are cast directly to Segment, so they must be Segment
		/// instances.
		/// </summary>
		public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection error, ISegmentInfoCollection warnings, string trDocName, bool isExport)
		{
			if (RentaZoApp.Instance.CurrentProject == null)
				return;
			// A null document name on the first call equals the initial null of lastdocname, so
			// the lookup is skipped and td and config stay null.
			if (lastdocname != trDocName)
			{
				td = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewByName(trDocName, false, false);
				// config is reset before the lookup, so a missing document or one without a valid
				// XML config leaves it null, which turns off every isXml check below.
				config = null;
				if (td != null)
				{
					if (td.HasValidXMLConfig)
					{
						config = td.FilterConfigUsedDuringImport;
					}
					else
					{
						config = null;
					}
				}
				lastdocname = trDocName;
			}
			// isXml is true only when a config was found and its Name is not
			// "DummyConfigForBilingualRTFs"; every later use of config sits behind this flag.
			bool isXml = (config != null) && ((config == null) || (config.Name != "DummyConfigForBilingualRTFs"));
			Segment s = (Segment)source;
			Segment t = (Segment)target;
			// cpd stays null when no document was found, which skips the encoding checks 2005 and
			// 2006.
			CodePageDetector cpd = td != null ? td.CpDetector : null;
			// Option flags are read fresh on each call, so changed options take effect on the next
			// segment even though the document cache is kept.
			bool checkDuringTrans = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.CheckDuringTrans;
			bool checkInITagList = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.O02002;
			bool XError = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.O02003;
			bool checkForGeneralEntities = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.O02005;
			bool checkTooManyGeneralEntities = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.O02006;
			bool checkTagNameWhenTyping = RentaZoApp.Instance.CurrentProject.XmlSIPOptions.O02011;

			if (isXml)
			{
				//2001 If the same attribute (what is required) is not given for a particular tag type in the Target 
				for (int i = 0; i < t.ITags.Length; ++i)
				{
					// Only start and unpaired tags are checked here. The config lookup does not
					// break, so the last tag-list entry with a matching name is used.
					if (t.ITags[i] != null)
						if (t.ITags[i].Type == ITagType.start || t.ITags[i].Type == ITagType.unpaired)
						{
							XmlTag_v2 xt = null;
							foreach (XmlTag_v2 x in (config.TagList as List<XmlTag_v2>))
								if (x.Name == t.ITags[i].Name) { xt = x; }
							ITag itag = t.ITags[i];
							if (xt != null)
							{
								List<string> names = xt.GetAttributeNames();
								for (int k = 0; k < names.Count; ++k)
								{
									XmlAttribute_v2 rqtagwithname = xt.GetAttribute(names[k]);
									// A required attribute counts as present if any attribute on
									// the target tag has the same name; its value is not checked.
									// Each missing required attribute adds its own error.
									if (rqtagwithname.Required == true)
									{
										bool found = false;
										if (itag.Attributes != null)
											for (int j = 0; j < itag.Attributes.Length; ++j)
											{
												if (itag.Attributes[j].Name == rqtagwithname.Name)
												{
													found = true;
												}
											}
										if (found == false)
										{
											error.Add(new SegmentInfo(
												ProviderId,
												2001,
												RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02001") + " " + itag.Name,
												false,
												true,
												t.Id,
												trDocName,
												itag));
										}
									}
								}
							}
						}
				}
			}

			if (isExport || checkDuringTrans)
				if (XError)
				{
					// stack holds the names of open start tags in order, and each end tag must
					// close the innermost one. For example, target tags <b><i></b> push b and i;
					// </b> is found deeper in the stack but the top is i, so warning 3 is added.
					List<string> stack = new List<string>();
					for (int i = 0; i < t.ITags.Length; ++i)
					{
						if (t.ITags[i].Type != ITagType.unpaired)
						{
							if (t.ITags[i].Type == ITagType.start)
							{
								stack.Add(t.ITags[i].Name);
							}
							else if (t.ITags[i].Type == ITagType.end)
							{
								// The search runs from the top of the stack down. An end tag whose
								// name is nowhere on the stack is ignored while nothing is open,
								// and raises the warning otherwise.
								bool found = false;
								for (int j = stack.Count - 1; j >= 0; --j)
									if (stack[j] == t.ITags[i].Name) { found = true; break; }

								if (!found)
								{
									if (stack.Count == 0)
										continue; // extra tag in translation, no error here
									else
										// closing tag without open one
										warnings.Add(new SegmentInfo(ProviderId,
											3, 
											RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02003"),
											true,
											true,
											t.Id,
											trDocName));

									// The first mismatch ends the scan, so at most one nesting
									// warning is added per segment.
									break;
								}

								if (stack[stack.Count - 1] == t.ITags[i].Name)
									stack.RemoveAt(stack.Count - 1);
								else
								{
									warnings.Add(new SegmentInfo(ProviderId,
										3, 
										RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02003"),
										true,
										true,
										t.Id,
										trDocName));
									break;
								}
							}
						}
					}
				}


			// make sure there is no fewer placeholder than in source
			for (int j = 0; j < s.ITags.Length; ++j)
				if (s.ITags[j].PlaceHolder)
				{
					// For each placeholder source tag, pcnt counts source tags that
					// CompareToWithoutPlaceholderWithAttributes reports equal to it, and scnt
					// counts such tags in the target. Two matching source tags against one target
					// tag gives 2 > 1 and error 4. This check runs whatever the options, and the
					// break limits it to one error per segment.
					int pcnt = 0;
					for (int i = 0; i < s.ITags.Length; ++i)
						if (s.ITags[j].CompareToWithoutPlaceholderWithAttributes(s.ITags[i]) == 0)
							pcnt++;
					int scnt = 0;
					for (int i = 0; i < t.ITags.Length; ++i)
						if (s.ITags[j].CompareToWithoutPlaceholderWithAttributes(t.ITags[i]) == 0)
							scnt++;
					if (pcnt > scnt)
					{
						error.Add(new SegmentInfo(ProviderId,
							4, 
							RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02004"),
							false,
							true,
							t.Id,
							trDocName));
						break;
					}
				}

			if (isExport || checkDuringTrans)
				if (isXml)
				{
					//2005
					if (checkForGeneralEntities && cpd != null)
						for (int i = 0; i < t.Text.Length; ++i)
							if (!cpd.isThisCharPartOfTheEncoding((int)t.Text[i]) && config.GetEntity((int)t.Text[i]) == null)
							{
								warnings.Add(new SegmentInfo(ProviderId,
									5, 
									RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02005") + i.ToString(),
									true,
									true,
									t.Id,
									trDocName,
									i.ToString()));
							}
				}

			if (isExport || checkDuringTrans)
				if (isXml)
				{
					//2006
					if (checkTooManyGeneralEntities && cpd != null)
						for (int i = 0; i < t.Text.Length; ++i)
							if (!cpd.isThisCharPartOfTheEncoding((int)t.Text[i]) && config.GetEntityCount((int)t.Text[i]) > 1)
							{
								warnings.Add(new SegmentInfo(ProviderId,
									6,
									RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02006") + i.ToString(),
									true,
									true,
									t.Id,
									trDocName,
									i));
							}
				}


			//2007,2008				
			if (isXml)
			{
				// Unlike the ITags loop above, this walks the target's full tag list and keeps
				// only ITag entries. A tag name missing from the config gives error 7, and here
				// the first matching config entry is used.
				for (int i = 0; i < t.Tags.Count; ++i)
					if (t.Tags[i] is ITag)
					{
						XmlTag_v2 xt = null;
						foreach (XmlTag_v2 x in (config.TagList as List<XmlTag_v2>))
							if (x.Name == (t.Tags[i] as ITag).Name) { xt = x; break; }
						if (xt == null)
						{
							error.Add(new SegmentInfo(ProviderId,
								7,
								RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02007") + " " + (t.Tags[i] as ITag).Name,
								false,
								true,
								t.Id,
								trDocName));
						}
						else
						{//inx files have some attributes that are not listed in the config and some listed in config are not in the tags
							//eg. that test should not run with inx
							if (config.Name != "inx")
							{
								//error for attributes that are in target and not in right list
								ITag itag = t.Tags[i] as ITag;
								// Each target attribute whose name the config tag does not list
								// adds warning 8, with {0} replaced by the tag name and {1} by the
								// attribute name.
								for (int j = 0; j < itag.Attributes.Length; ++j)
								{
									XmlAttribute_v2 xatt = xt.GetAttribute(itag.Attributes[j].Name);
									if (xatt == null)
									{
										string st = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02008");
										st = st.Replace("{0}", (t.Tags[i] as ITag).Name);
										st = st.Replace("{1}", itag.Attributes[j].Name);
										warnings.Add(new SegmentInfo(ProviderId,
											8,
											st,
											true,
											true,
											t.Id,
											trDocName));
									}
								}
							}
						}
					}
			}



			if (isXml)
			{
				for (int i = 0; i < t.Tags.Count; ++i)
					if (t.Tags[i] is ITag)
					{
						XmlTag_v2 xt = null;
						// This lookup keeps the last matching config entry, as check 2001 does.
						foreach (XmlTag_v2 x in (config.TagList as List<XmlTag_v2>))
							if (x.Name == (t.Tags[i] as ITag).Name) { xt = x; }
						if (xt != null)
						{
							ITag sitag = t.Tags[i] as ITag;
							for (int j = 0; j < sitag.Attributes.Length; ++j)
							{
								XmlAttribute_v2 trxatt = xt.GetAttribute(sitag.Attributes[j].Name);
								// Attributes not listed for the tag are skipped here, and a
								// translatability value other than yes or no raises nothing.
								if (trxatt != null)
								{
									// Attributes the filter marks non-translatable raise an error
									// when TextHolderSegment is not -1. Attributes marked translatable
									// raise a different error when it is -1.
									if (trxatt.Translatable == AttributeTranslatabilityType.no)
									{
										if (sitag.Attributes[j].TextHolderSegment != -1)
										{
											string st = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02009_1");
											st = st.Replace("{0}", (t.Tags[i] as ITag).Name);
											st = st.Replace("{1}", sitag.Attributes[j].Name);
											error.Add(new SegmentInfo(ProviderId,
												9,
												st,
												false,
												true,
												t.Id,
												trDocName));
										}
									}
									else if (sitag.Attributes[j].TextHolderSegment == -1 && trxatt.Translatable == AttributeTranslatabilityType.yes)
									{
										string st = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02009_2");
										st = st.Replace("{0}", (t.Tags[i] as ITag).Name);
										st = st.Replace("{1}", sitag.Attributes[j].Name);
										error.Add(new SegmentInfo(ProviderId,
											9,
											st,
											false,
											true,
											t.Id,
											trDocName));

									}
								}
							}
						}

					}
				//control locations of translatable attributes

				ArrayList sourceTAL = new ArrayList();
				ArrayList targetTAL = new ArrayList();

				// Each ITag of source and target becomes a TransAttLocations holding its name and
				// the name and segment index of every attribute with a text-holder segment.
				// ExamineTargetLocations pairs each target entry with an unused source entry and
				// reports the target entries left unmatched.
				for (int i = 0; i < s.Tags.Count; i++)
					if (s.Tags[i] is ITag)
					{
						sourceTAL.Add(new TransAttLocations(s.Tags[i] as ITag));
					}
				for (int i = 0; i < t.Tags.Count; i++)
					if (t.Tags[i] is ITag)
					{
						targetTAL.Add(new TransAttLocations(t.Tags[i] as ITag));
					}

				// errors receives plain message strings, each added as error 9, the same id as the
				// translatability errors.
				ArrayList errors = new ArrayList();
				TransAttLocations.ExamineTargetLocations(targetTAL, sourceTAL, ref errors);
				for (int i = 0; i < errors.Count; i++)
					error.Add(new SegmentInfo(ProviderId,
												9,
												(string)errors[i],
												false,
												true,
												t.Id,
												trDocName));

			}

			//2010
			if (isExport || checkDuringTrans)
			{
				// The check fails when a non-unpaired tag name appears in only one segment, or
				// when its start-minus-end count differs between the two. Source <b></b> gives b =
				// 0 and target <b> gives b = 1, so warning 10 is added.
				if (checkInITagList && !TagStackForSegment.CheckForWellFormedness(new TagStackForSegment(s), new TagStackForSegment(t)))
				{
					warnings.Add(new SegmentInfo(ProviderId,
						10,
						RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02010"),
						true,
						true,
						t.Id,
						trDocName));
				}
			}

			if (isExport || checkDuringTrans)
			{
				if (checkTagNameWhenTyping)
				{
					string warningString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02011");
					// For every source ITag, tags equal to it by CompareToWithAttributes are
					// counted in both segments, and a higher source count adds warning 11. Each
					// occurrence is visited, so with two equal source tags and one in the target,
					// the warning is added twice.
					for (int i = 0; i < s.Tags.Count; i++)
					{
						if (s.Tags[i] is ITag)
						{
							ITag sitag = s.Tags[i] as ITag;
							int sitagcount = CountSimilarITagsInSegment(sitag, s);
							int titagcount = CountSimilarITagsInSegment(sitag, t);

							if (sitagcount > titagcount)
							{
								warnings.Add(new SegmentInfo(ProviderId,
									11,
									String.Format(warningString, sitag.Name),
									true,
									true,
									t.Id,
									trDocName));
							}
						}
					}
				}
			}

			// This last check runs on every call, whatever the export flag or options. Each target
			// tag with at least one text-holder attribute is matched against source tags equal to
			// it with attributes. It gets error 12 when there are none, and error 13 when no
			// candidate has the same text-holder segment on every attribute that has one on either
			// side.
			for (int i = 0; i < t.Tags.Count; ++i)
			{
				if (t.Tags[i] is ITag)
				{
					ITag titag = t.Tags[i] as ITag;

					//find atts in titag with tlseg!=-1
					bool tlsegfound = false;
					foreach (RentaZo.Common.Attr att in titag.Attributes)
					{
						if (att.TextHolderSegment >= 0)
						{
							tlsegfound = true;
							break;
						}
					}

					if (tlsegfound)
					{
						List<ITag> stm = new List<ITag>();
						for (int j = 0; j < s.Tags.Count; ++j)
						{
							if (s.Tags[j] is ITag)
							{
								ITag sitag = s.Tags[j] as ITag;
								if (titag.CompareToWithAttributes(sitag) == 0)
								{
									stm.Add(sitag);
								}
							}
						}

						if (stm.Count == 0)
						{
							string s1 = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02012"), titag.Name);
							error.Add(new SegmentInfo(ProviderId,
								12,
								s1,
								false,
								true,
								t.Id,
								trDocName));
						}
						else
						{
							//find atts in titag with tlseg!=-1
							bool tlsegfoundt = false;
							foreach (RentaZo.Common.Attr att in titag.Attributes)
							{
								if (att.TextHolderSegment >= 0)
								{
									tlsegfoundt = true;
									break;
								}
							}

							if (tlsegfoundt)
							{
								bool found = false;
								string name = "";
								foreach (ITag stmitag in stm)
								{
									bool test = true;
									for (int j = 0; j < stmitag.Attributes.Length; ++j)
									{
										// Attributes are compared by position, and only where
										// either side has a text-holder segment. name records the
										// target attribute at the first differing position and
										// keeps the value from the last candidate that failed.
										if (stmitag.Attributes[j].TextHolderSegment >= 0 || titag.Attributes[j].TextHolderSegment >= 0)
										{
											if (stmitag.Attributes[j].TextHolderSegment != titag.Attributes[j].TextHolderSegment)
											{
												test = false;
												name = titag.Attributes[j].Name;
												break;
											}
										}
									}

									if (test)
									{
										found = true;
										break;
									}
								}

								if (found == false)
								{
									// The message is formatted with the attribute name as {0} and
									// the tag name as {1}.
									string[] ar = new string[2];
									ar[0] = name;
									ar[1] = titag.Name;
									string s2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02013");
									s2 = string.Format(s2, ar);
									error.Add(new SegmentInfo(ProviderId,
										13,
										s2,
										false,
										true,
										t.Id,
										trDocName));
								}
							}
						}
					}
				}
			}
		}
		#region tools
		/// <summary>
		/// Counts the ITag entries of s that CompareToWithAttributes reports equal to tag. tag
		/// itself is counted when it belongs to s.
		/// </summary>
		private int CountSimilarITagsInSegment(ITag tag, Segment s)
		{
			int n = 0;
			for (int i = 0; i < s.Tags.Count; ++i)
				if (s.Tags[i] is ITag && tag.CompareToWithAttributes(s.Tags[i] as ITag) == 0)
					n++;
			return n;
		}
		/// <summary>
		/// Reports enabled only when a project is open and checking during translation is on.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return
					RentaZoApp.Instance.CurrentProject != null
					&& RentaZoApp.Instance.CurrentProject.XmlSIPOptions.CheckDuringTrans;
			}
		}
		/// <summary>
		/// Maps each non-unpaired tag name to its start count minus its end count in one segment.
		/// For example, &lt;b&gt;&lt;b&gt;&lt;/b&gt; gives b = 1, and a name with only end tags
		/// gets a negative count.
		/// </summary>
		private class TagStackForSegment
		{
			private Hashtable stack;

			public TagStackForSegment(Segment s)
			{
				stack = new Hashtable();
				for (int i = 0; i < s.Tags.Count; i++)
				{
					if (s.Tags[i] is ITag)
					{
						ITag t = s.Tags[i] as ITag;
						if (t.Type == ITagType.unpaired)
							continue;
						if (!stack.ContainsKey(t.Name))
							stack.Add(t.Name, 0);
						int n = (int)stack[t.Name];
						if (t.Type == ITagType.start)
							n++;
						if (t.Type == ITagType.end)
							n--;
						stack[t.Name] = n;
					}
				}
			}
			/// <summary>
			/// Comparing both ways catches names present in only one segment and any count
			/// difference. A zero count is excused only in the direction where it is on the first
			/// side, and the reverse call catches it.
			/// </summary>
			public static bool CheckForWellFormedness(TagStackForSegment s, TagStackForSegment t)
			{
				if (!compareStacks(s.stack, t.stack)) return false;
				if (!compareStacks(t.stack, s.stack)) return false;
				return true;
			}
			/// <summary>
			/// Returns false when a key of a is missing from b, or when a's count is non-zero and
			/// differs from b's.
			/// </summary>
			private static bool compareStacks(Hashtable a, Hashtable b)
			{
				foreach (DictionaryEntry tss in a)
				{
					if (!b.ContainsKey(tss.Key))
						return false;
					if ((int)tss.Value != (int)b[tss.Key] && (int)tss.Value != 0)
						return false;
				}
				return true;
			}

		}

		/// <summary>
		/// Records a tag's name and, for each attribute with a text-holder segment, that
		/// attribute's name and segment index.
		/// </summary>
		private class TransAttLocations
		{
			private string name;
			private struct AttLoc
			{
				public string name;
				public int loc;
			}
			private ArrayList attlocs;
			public TransAttLocations(ITag tag)
			{
				name = tag.Name;
				attlocs = new ArrayList();
				for (int i = 0; i < tag.Attributes.Length; i++)
				{
					if (tag.Attributes[i].TextHolderSegment > -1)
					{
						AttLoc al;
						al.loc = tag.Attributes[i].TextHolderSegment;
						al.name = tag.Attributes[i].Name;
						attlocs.Add(al);
					}
				}
			}
			/// <summary>
			/// True when the names match and each location of this tag has an equal name and index
			/// in reference. Extra locations in reference are allowed, so a tag with no locations
			/// matches any source tag of the same name.
			/// </summary>
			public bool Compare(TransAttLocations reference)
			{
				if (this.name != reference.name) return false;
				for (int i = 0; i < this.attlocs.Count; i++)
				{

					bool oneLocEquals = false;
					for (int j = 0; j < reference.attlocs.Count; j++)
					{
						if (((AttLoc)this.attlocs[i]).name == ((AttLoc)reference.attlocs[j]).name &&
							((AttLoc)this.attlocs[i]).loc == ((AttLoc)reference.attlocs[j]).loc)
						{
							oneLocEquals = true;
							break;
						}
					}

					if (!oneLocEquals) return false;
				}
				return true;
			}

			/// <summary>
			/// Each target entry takes the first matching source entry, which is then removed from
			/// sourcelocs, so two identical target tags need two identical source tags. The
			/// caller's list is changed in place, and each unmatched target adds a message with {0}
			/// replaced by its tag name.
			/// </summary>
			public static void ExamineTargetLocations(ArrayList targetlocs, ArrayList sourcelocs, ref ArrayList errors)
			{
				for (int i = 0; i < targetlocs.Count; i++)
				{
					bool found = false;
					int sindex = 0;
					for (int j = 0; j < sourcelocs.Count; j++)
					{
						if ((targetlocs[i] as TransAttLocations).Compare(sourcelocs[j] as TransAttLocations))
						{
							found = true;
							sindex = j;
							break;
						}
					}
					if (!found)
					{
						string errorString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.XmlSegmentInfoProvider.02009");
						errorString = errorString.Replace("{0}", (targetlocs[i] as TransAttLocations).name);
						errors.Add(errorString);
					}
					else
						sourcelocs.RemoveAt(sindex);

				}
			}
		}
		#endregion
	}
}
