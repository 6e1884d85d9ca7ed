using System;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Remembers sections taken out of the import along with their original positions, so they can
	/// be saved and inserted back later.
	/// </summary>
	public class RemovedSections
	{
		#region -- Constants --

		private const string Tag_RemovedSections = "RemovedSections";
		private const string StorageFileName = "RemovedSectionData.xml";

		#endregion

		#region --- Public methods ---

		/// <summary>
		/// Adds a removed section.
		/// </summary>
		/// <param name="originalPositionInSections">Original position in list.</param>
		/// <param name="section">Section content.</param>
		public void AddRemovedSection(int originalPositionInSections, SectionImportResult section)
		{
			removedSections.Add(new RemovedSection(originalPositionInSections, section));
		}

		/// <summary>
		/// Saves the removed sections.
		/// </summary>
		/// <param name="baseDirectory">Path to where the removed section data shuld be stored.</param>
		public void SaveDataContent(string baseDirectory)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			// Writes RemovedSectionData.xml without zipping it and replaces any file already
			// there.
			using (Stream strm = fs.File.Create(Path.Combine(baseDirectory, StorageFileName)))
			{
				XmlWriterSettings settings = new XmlWriterSettings {Indent = true};
				using (XmlWriter dest = XmlWriter.Create(strm, settings))
				{
					dest.WriteStartElement(Tag_RemovedSections);
					foreach (RemovedSection r in this.removedSections)
					{
						r.SaveDataContent(dest);
					}
					dest.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Loads the removed section data.
		/// </summary>
		/// <param name="baseDirectory">Path to where the removed section data is stored.</param>
		/// <returns>Removed section data object with the saved information.</returns>
		public static RemovedSections LoadDataContent(string baseDirectory)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			RemovedSections retVal = new RemovedSections();
			var rdSettings = new XmlReaderSettings { IgnoreWhitespace = false };
			// The file must exist. Unlike the label mappings, a missing file throws.
			using (Stream strm = fs.File.OpenRead(Path.Combine(baseDirectory, StorageFileName)))
			{
				using (XmlReader orig = XmlReader.Create(strm, rdSettings))
				{
					while (!orig.EOF)
					{
						orig.Read();
						if (orig.NodeType == XmlNodeType.Element)
							switch (orig.Name)
							{
								case Tag_RemovedSections:
									if (orig.IsEmptyElement)
										break;

									do
									{
										orig.Read();
										if (orig.NodeType == XmlNodeType.Element)
											switch (orig.Name)
											{
												case RemovedSection.Tag_RemovedSection:
													retVal.removedSections.Add(RemovedSection.LoadDataContent(orig));
													break;
											}
									} while (orig.NodeType != XmlNodeType.EndElement || orig.Name != Tag_RemovedSections);
									break;
							}
					}
				}
			}
			return retVal;
		}


		/// <summary>
		/// Corrects the list of sections by adding back removed section data into the relevant positions.
		/// </summary>
		/// <param name="sections">List of sections to be corrected.</param>
		/// <param name="labelMappings">Target list of section label mappings.</param>
		public void CorrectSectionList(List<TranslatableSection> sections, List<FilterLabelMapping> labelMappings)
		{
			// Entries are inserted in the order they were added, each at its stored position.
			// Positions have to be valid against the list as it grows, otherwise Insert throws.
			// Label mappings are appended at the end, not placed by position.
			foreach (RemovedSection r in this.removedSections)
			{
				sections.Insert(r.OriginalPositionInSections, r.Section.Section);
				labelMappings.Add(r.Section.LabelMapping);
			}
		}
		
		#endregion

		#region --- Fields ---

		/// <summary>
		/// A list of removed sections.
		/// </summary>
		private List<RemovedSection> removedSections = new List<RemovedSection>();

		#endregion

		#region --- Inner class ---

		/// <summary>
		/// A class representing a removed section.
		/// </summary>
		private class RemovedSection {

			#region --- Constants ---

			internal const string Tag_RemovedSection = "RemovedSection";
			private const string Att_OriginalPosition = "originalposition";

			#endregion

			#region --- Readonly fields ---

			/// <summary>
			/// Original position in list.
			/// </summary>
			public readonly int OriginalPositionInSections;

			/// <summary>
			/// Section content.
			/// </summary>
			public readonly SectionImportResult Section;

			/// <summary>
			/// Default constructor.
			/// </summary>
			/// <param name="originalPositionInSections">Original position in list.</param>
			/// <param name="section">Section content.</param>
			public RemovedSection(int originalPositionInSections, SectionImportResult section)
			{
				OriginalPositionInSections = originalPositionInSections;
				Section = section;
			}

			#endregion

			/// <summary>
			/// Saves a removed section instance.
			/// </summary>
			/// <param name="dest">XML writer to save the content.</param>
			internal void SaveDataContent(XmlWriter dest)
			{
				dest.WriteStartElement(Tag_RemovedSection);
				dest.WriteAttributeString(Att_OriginalPosition, OriginalPositionInSections.ToString());
				this.Section.SaveDataContent(dest);
				dest.WriteEndElement();
			}

			/// <summary>
			/// Loads a removed section instance.
			/// </summary>
			/// <param name="orig">XML reader to load the content.</param>
			/// <returns>A removed section instance.</returns>
			internal static RemovedSection LoadDataContent(XmlReader orig)
			{
				if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_RemovedSection)
					throw new ApplicationException();

				int originalPositionInSections;
				if (orig.MoveToAttribute(Att_OriginalPosition))
					int.TryParse(orig.Value, out originalPositionInSections);
				else
					throw new ApplicationException();

				orig.ReadToFollowing(SectionImportResult.Tag_SectionImportResult);
				SectionImportResult section = SectionImportResult.LoadDataContent(orig);
				// copy source to target
				section.Section.Target.Chars.Clear();
				foreach (SectionChar ch in section.Section.Source.Chars)
					section.Section.Target.Chars.Add(ch);
				
				return new RemovedSection(originalPositionInSections, section);
			}
		}

		#endregion
	}

}
