/*
 * Reads an INX file to find the font style and underline of each paragraph (psty) and character
 * (csty) style. The file is first copied into a delete-on-close temp file with control characters
 * dropped. That copy is then parsed, and one Style is built per element. A style lacking a value
 * takes it from its base style, passed down the base chain. Every paragraph style must end with
 * both values set, or the constructor throws.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.IO.Abstractions;

using RentaZo.Common;

namespace RentaZo.DocConverters.INX
{
	class StyleDeterminer
	{
	    private readonly IFileSystem fileSystem;

		private ArrayList paragraphstyles = new ArrayList();
		private ArrayList characterstyles = new ArrayList();

		public StyleDeterminer(String filename)
		{
		    fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

		    //first we save all valid chars to another file
			using (var tempRawStream = fileSystem.FileStream.New(Bridarix.Utils.TempPathHelper.GetTempFileNameC(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4*1024, FileOptions.DeleteOnClose))
			{
				using (var rawDataStream = fileSystem.FileStream.New(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (StreamReader extr = new StreamReader(rawDataStream))
					{
						StreamWriter cleanerStream = new StreamWriter(tempRawStream);

						int write;
						while (!extr.EndOfStream)
						{
							write = extr.Read();
							// Keeps tab, LF, CR and everything from 0x20 up; the other C0 control
							// characters are not allowed in XML 1.0 and would make XmlTextReader
							// throw.
							if (write >= 0x20
								|| write == 9
								|| write == 0xa
								|| write == 0xd
								|| write < 0)
								cleanerStream.Write((char) write);
						}

						// Flushing and rewinding let the reader see all the cleaned text from the
						// start. The writer is not disposed, because that would close the temp
						// stream, and closing it deletes the file.
						cleanerStream.Flush();
						tempRawStream.Position = 0;

						//and we determine the styles

						XmlTextReader cleanIt = new XmlTextReader(new StreamReader(tempRawStream));
						cleanIt.XmlResolver = null;
						// we need this to start our work with the DftTextSetup element
						cleanIt.Read();
						while (!cleanIt.EOF)
						{
							if (cleanIt.NodeType == XmlNodeType.Element)
							{
								// createStyleFromXml leaves the reader on an attribute; the Read
								// at the end of the loop moves on to the next node.
								if (cleanIt.Name == "psty" || cleanIt.Name == "csty")
								{
									switch (cleanIt.Name)
									{
										case "psty":
											paragraphstyles.Add(createStyleFromXml(cleanIt));
											break;
										case "csty":
											characterstyles.Add(createStyleFromXml(cleanIt));
											break;
									}
								}
							}
							cleanIt.Read();
						}
						cleanIt.Close();

						// Underline and font style are propagated separately, because a style may
						// set one and inherit the other.
						fillStyleProperties(paragraphstyles);
						fillStyleProperties(characterstyles);

						// Only paragraph styles are checked; character styles may stay
						// undetermined.
						for (int i = 0; i < paragraphstyles.Count; i++)
						{
							if (!((Style) paragraphstyles[i]).DeterminedStyle
								|| !((Style) paragraphstyles[i]).DeterminedUnderline)
								throw new Exception("Undetermined paragraph style!");
						}
					}
				}
			}
						
		}

		public ArrayList ParagraphStyles
		{
			get { return paragraphstyles; }
		}
		public ArrayList CharacterStyles
		{
			get { return characterstyles; }
		}

		/// <summary>
		/// Worklist propagation over a copy of the list. Each round takes the first determined
		/// style still in the copy, removes it, and gives its value to the direct children that
		/// lack one. Children set this way are picked up in later rounds. Example: A sets
		/// underline, B is based on A, and C on B; round one sets B, round two sets C, round three
		/// takes C and changes nothing, then the search returns null. Each round removes one style,
		/// so the loop ends.
		/// </summary>
		private void fillStyleProperties(ArrayList styles)
		{
			ArrayList temp = new ArrayList(styles);
			Style checkstyle = getFirstNotNullUnderline(temp);

			while (checkstyle != null)
			{
				updateUnderline(checkstyle, styles);
				checkstyle = getFirstNotNullUnderline(temp);
			}

			temp = new ArrayList(styles);

			checkstyle = getFirstNotNullStyle(temp);
			while (checkstyle != null)
			{
				updateStyle(checkstyle, styles);
				checkstyle = getFirstNotNullStyle(temp);
			}
		}

		private void updateStyle(Style basestyle, ArrayList styles)
		{
			for (int i = 0; i < styles.Count; i++)
			{
				// A child matches when its BaseID equals the base's ID, or, for the "[No ...
				// style]" entries, the base's Name. The Determined check is needed because the
				// setter throws on a second assignment.
				if (((Style) styles[i]).BaseID == basestyle.ID && !((Style) styles[i]).DeterminedStyle)
				{
					((Style) styles[i]).FontStyle = basestyle.FontStyle;
				}
				else if (isNoStyle(basestyle.Name) && ((Style) styles[i]).BaseID == basestyle.Name && !((Style) styles[i]).DeterminedStyle)
				{
					((Style) styles[i]).FontStyle = basestyle.FontStyle;
				}
			}
		}

		private Style getFirstNotNullStyle(ArrayList styles)
		{
			for (int i = 0; i < styles.Count; i++)
			{
				if (((Style) styles[i]).DeterminedStyle)
				{
					Style result = (Style) styles[i];
					styles.RemoveAt(i);
					return result;
				}
			}
			return null;
		}

		private void updateUnderline(Style basestyle, ArrayList styles)
		{
			for (int i = 0; i < styles.Count; i++)
			{
				if (((Style) styles[i]).BaseID == basestyle.ID && !((Style) styles[i]).DeterminedUnderline)
				{
					((Style) styles[i]).Underline = basestyle.Underline;
				}
				else if (isNoStyle(basestyle.Name) && ((Style) styles[i]).BaseID == basestyle.Name && !((Style) styles[i]).DeterminedUnderline)
				{
					((Style) styles[i]).Underline = basestyle.Underline;
				}
			}
		}

		private bool isNoStyle(String name)
		{
			if (name == "[No character style]" || name == "[No paragraph style]")
				return true;
			else
				return false;
		}

		private Style getFirstNotNullUnderline(ArrayList styles)
		{
			for (int i = 0; i < styles.Count; i++)
			{
				if (((Style) styles[i]).DeterminedUnderline)
				{
					Style result = (Style) styles[i];
					styles.RemoveAt(i);
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Self loses its first three characters, and pnam and basd lose their first two; absent
		/// attributes stay null. Absent ptfs or undr leave that value undetermined, so it can be
		/// inherited.
		/// </summary>
		private Style createStyleFromXml(XmlTextReader inx)
		{
			String name = null;
			String baseid = null;
			String selfid = null;
			                    
			if (inx.MoveToAttribute("Self"))
				selfid = inx.Value.Remove(0, 3);

			if (inx.MoveToAttribute("pnam"))
				name = inx.Value.Remove(0, 2);

			if (inx.MoveToAttribute("basd"))
				baseid = inx.Value.Remove(0, 2);

			Style s = new Style(name, baseid, selfid);

			if (inx.MoveToAttribute("ptfs"))
				s.FontStyle = Style.GetStyle(inx.Value);

			if (inx.MoveToAttribute("undr"))
				s.Underline = InxConverter.GetBoolValue(inx.Value);

			return s;
		}
	}

	class Style
	{

		private String name;
		private String basestyle;
		private String self;
		/// <summary>
		/// Regular is only the starting value; determinedstyle stays false until the setter runs.
		/// </summary>
		private FontStyles fntstyle = FontStyles.Regular;
		private bool underline;

		private bool determinedstyle;
		private bool determinedunderline;

		public Style(String name, String baseid, String selfid)
		{
			this.name = name;
			this.basestyle = baseid;
			this.self = selfid;
		}

		public String Name
		{
			get { return name; }
		}

		public String ID
		{
			get { return self; }
		}

		public String BaseID
		{
			get { return basestyle; }
		}

		/// <summary>
		/// Each setter may run once, either from the XML or through inheritance; a second call
		/// throws.
		/// </summary>
		public FontStyles FontStyle
		{
			get { return fntstyle; }
			set
			{
				if (determinedstyle)
					throw new Exception("Style allready defined!");
				determinedstyle = true;
				fntstyle = value;
			}
		}

		public bool Underline
		{
			get { return underline; }
			set
			{
				if (determinedunderline)
					throw new Exception("Underlined allready defined!");
				determinedunderline = true;
				underline = value;
			}
		}

		public bool DeterminedStyle
		{
			get { return determinedstyle; }
		}

		public bool DeterminedUnderline
		{
			get { return determinedunderline; }
		}

		/// <summary>
		/// Unknown names map to other, which still counts as determined once assigned.
		/// </summary>
		public static FontStyles GetStyle(String name)
		{
			switch (name)
			{
				case "c_Black":
					return FontStyles.Black;
				case "c_Bold":
					return FontStyles.Bold;
				case "c_Bold Italic":
					return FontStyles.Bold_Italic;
				case "c_Italic":
					return FontStyles.Italic;
				case "c_Light":
					return FontStyles.Light;
				case "c_Medium":
					return FontStyles.Medium;
				case "c_Oldstyle Book Italic":
					return FontStyles.Oldstyle_Book_Italic;
				case "c_Regular":
					return FontStyles.Regular;
				case "c_Semibold":
					return FontStyles.Semibold;
				case "c_BookItalic":
					return FontStyles.BookItalic;
				default:
					return FontStyles.other;
			}
		}

		/// <summary>
		/// Linear search by ID that throws if no style has that ID.
		/// </summary>
		public static Style GetStyle(ArrayList styles, String id)
		{
			//let's be lazy and primitive:
			for (int i = 0; i < styles.Count; i++)
			{
				if (((Style) styles[i]).ID == id)
					return ((Style) styles[i]);
			}

			throw new Exception("Unknown style searched!");
		}
	}
}
