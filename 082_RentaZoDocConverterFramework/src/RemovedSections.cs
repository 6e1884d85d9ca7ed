/*
 * Keeps sections taken out of a section list, each with the index it had. It saves them to
 * RemovedSectionData.xml in a given directory and loads them back. CorrectSectionList puts them
 * back into a section list and appends their label mappings. On load, each section's target
 * characters are replaced by its source characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverterFramework
{
	//we have to save information about removed sections, so html backfill works correctly
	public class RemovedSections
	{
		/// <summary>
		/// Order matters: CorrectSectionList inserts the entries in exactly this order.
		/// </summary>
		private List<RemovedSection> removedSections = new List<RemovedSection>();
		private const string StorageFileName = "RemovedSectionData.xml";

		#region XML serialization tags
		private const string Tag_RemovedSections = "RemovedSections";
		#endregion

		public void AddRemovedSection(int originalPositionInSections, SectionImportResult section)
		{
			removedSections.Add(new RemovedSection(originalPositionInSections, section));
		}

		private class RemovedSection 
		{
			public readonly int OriginalPositionInSections;
			public readonly SectionImportResult Section;

			#region XML serialization tags and static loader 
			internal const string Tag_RemovedSection = "RemovedSection";
			private const string Att_OriginalPosition = "originalposition";

			public RemovedSection(int originalPositionInSections, SectionImportResult section)
			{
				OriginalPositionInSections = originalPositionInSections;
				Section = section;
			}

			internal void SaveDataContent(XmlWriter dest)
			{
				dest.WriteStartElement(Tag_RemovedSection);
				dest.WriteAttributeString(Att_OriginalPosition, OriginalPositionInSections.ToString());
				Section.SaveDataContent(dest);
				dest.WriteEndElement();
			}

			internal static RemovedSection LoadDataContent(XmlReader orig)
			{
				if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_RemovedSection)
					throw new ApplicationException();
				int originalPosInSections;
				if (orig.MoveToAttribute(Att_OriginalPosition))
				{
					int.TryParse(orig.Value, out originalPosInSections);
				}
				else
					throw new ApplicationException();
				// Skips forward to the nested SectionImportResult element, whose loader reads the
				// label mapping and the section.
				orig.ReadToFollowing(SectionImportResult.Tag_SectionImportResult); // filterlabelmapping is read inside
				SectionImportResult sec = SectionImportResult.LoadDataContent(orig);
				// The target is rebuilt from the source's characters, so after loading, a removed
				// section's target text equals its source text.
				sec.Section.Target.Chars.Clear();
				foreach (SectionChar ch in sec.Section.Source.Chars)
				{
					sec.Section.Target.Chars.Add(ch);
				}

				return new RemovedSection(originalPosInSections, sec);
			}
			#endregion
		}

		#region Serialization
		public void SaveDataContent(string baseDirectory)
		{
			string fileName = Path.Combine(baseDirectory, StorageFileName);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter xw = XmlWriter.Create(fileName, settings))
			{
				xw.WriteStartElement(Tag_RemovedSections);
				foreach (RemovedSection rem in removedSections)
				{
					rem.SaveDataContent(xw);
				}
				xw.WriteEndElement();
			}
		}

		public static RemovedSections LoadDataContent(string baseDirectory)
		{
			RemovedSections rs = new RemovedSections();
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = false;

			// The file must exist; otherwise XmlReader.Create throws.
			using (XmlReader xr = XmlReader.Create(Path.Combine(baseDirectory, StorageFileName), settings))
			{
					while (!xr.EOF)
					{
						xr.Read();
						if (xr.NodeType == XmlNodeType.Element)
						{
							switch (xr.Name)
							{
								case Tag_RemovedSections:
									// An empty root element holds no sections; continue returns to
									// the outer loop's next Read.
									if (xr.IsEmptyElement)
										continue;
									// Reads until the closing RemovedSections tag and loads each
									// RemovedSection element met on the way.
									while ( !(xr.NodeType == XmlNodeType.EndElement && xr.Name == Tag_RemovedSections) )
									{
										xr.Read();
										if (xr.NodeType == XmlNodeType.Element)
										{
											switch (xr.Name)
											{
												case RemovedSection.Tag_RemovedSection:
													rs.removedSections.Add(RemovedSection.LoadDataContent(xr));
													break;
											}
										}
									}
									break;
							}
						}
					}
			}
			return rs;
		}
		#endregion

		public void CorrectSectionList(List<TranslatableSection> sections, List<FilterLabelMapping> labelMappings)
		{
			foreach (RemovedSection rem in removedSections)
			{
				// Each stored index applies to the list as already changed by earlier inserts.
				// Example: removing B and D from A,B,C,D,E stores 1 and 3; inserting B at 1 and
				// then D at 3 gives back A,B,C,D,E. An index greater than the list's count throws.
				sections.Insert(rem.OriginalPositionInSections, rem.Section.Section);
				// Mappings are appended at the end of the list, not at the section's position.
				labelMappings.Add(rem.Section.LabelMapping);
			}
		}
	}
}
