/*
 * Parses INI-style project text into an ordered list of named sections, each holding an ordered
 * list of name=value items. ParseFromStream reads the text line by line. A bracketed line opens a
 * new section, and each later line containing '=' becomes an item of the most recent section. Both
 * sections and items are found by name with invariant lower-casing, so lookups ignore case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
namespace RentaZo.Project.ImportExport.Transit
{
	public class TransitPRJ
	{
		/// <summary>
		/// When names repeat, the getter returns the first match or null. The setter replaces the
		/// last match, or appends when nothing matches. The stored value keeps its own Name even
		/// when that differs from the key.
		/// </summary>
		public TransitPRJ.PRJSection this[string name]
		{
			get
			{
				foreach (TransitPRJ.PRJSection current in this.Sections)
				{
					if (current.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
					{
						return current;
					}
				}
				return null;
			}
			set
			{
				int num = -1;
				for (int i = 0; i < this.Sections.Count; i++)
				{
					if (this.Sections[i].Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
					{
						num = i;
					}
				}
				if (num != -1)
				{
					this.Sections[num] = value;
					return;
				}
				this.Sections.Add(value);
			}
		}
		public bool HasSection(string name)
		{
			foreach (TransitPRJ.PRJSection current in this.Sections)
			{
				if (current.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
				{
					return true;
				}
			}
			return false;
		}
		public void ParseFromStream(Stream s)
		{
			// Disposing the reader also closes the caller's stream. New sections are appended to
			// any that already exist, so parsing twice keeps both sets.
			using (StreamReader streamReader = new StreamReader(s, Encoding.Default))
			{
				TransitPRJ.PRJSection pRJSection = null;
				while (!streamReader.EndOfStream)
				{
					string text = streamReader.ReadLine();
					// "[]" has length 2, so it does not open a section, and with no '=' it is
					// dropped. Lines containing '=' that come before the first section are also
					// dropped, and blank or other lines are ignored.
					if (text.Length > 2 && text[0] == '[' && text[text.Length - 1] == ']')
					{
						pRJSection = TransitPRJ.PRJSection.CreateFromLine(text);
						this.Sections.Add(pRJSection);
					}
					else if (text.Contains("=") && pRJSection != null)
					{
						pRJSection.Items.Add(TransitPRJ.PRJItem.CreateFromLine(text));
					}
				}
			}
		}
		private List<TransitPRJ.PRJSection> Sections = new List<TransitPRJ.PRJSection>();
		public class PRJSection
		{
			public string Name;
			public TransitPRJ.PRJItem this[string name]
			{
				get
				{
					foreach (TransitPRJ.PRJItem current in this.Items)
					{
						if (current.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
						{
							return current;
						}
					}
					return null;
				}
				set
				{
					int num = -1;
					for (int i = 0; i < this.Items.Count; i++)
					{
						if (this.Items[i].Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
						{
							num = i;
						}
					}
					if (num != -1)
					{
						this.Items[num] = value;
						return;
					}
					this.Items.Add(value);
				}
			}
			public List<TransitPRJ.PRJItem> Items = new List<TransitPRJ.PRJItem>();
			public bool HasItem(string name)
			{
				foreach (TransitPRJ.PRJItem current in this.Items)
				{
					if (current.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
					{
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Only the first item with a matching name is checked. For a line such as "Key=" the
			/// value is null, so this returns false.
			/// </summary>
			public bool HasItemWithNotNullValue(string name)
			{
				foreach (TransitPRJ.PRJItem current in this.Items)
				{
					if (current.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
					{
						return !string.IsNullOrEmpty(current.Value);
					}
				}
				return false;
			}
			/// <summary>
			/// For example, "[General]" gives Name "General". Spaces are not trimmed, so "[ A ]"
			/// keeps them in the name.
			/// </summary>
			public static TransitPRJ.PRJSection CreateFromLine(string line)
			{
				if (line == null || line.Length < 3)
				{
					throw new ArgumentException("line");
				}
				if (line[0] != '[' || line[line.Length - 1] != ']')
				{
					throw new ApplicationException("Value '" + line + "' is not a valid item in the PRF file.");
				}
				return new TransitPRJ.PRJSection
				{
					Name = line.Substring(1, line.Length - 2)
				};
			}
			public override string ToString()
			{
				return "[" + this.Name + "]";
			}
		}
		public class PRJItem
		{
			public string Name;
			public string Value;
			/// <summary>
			/// The line splits at the first '='. "a=b=c" gives Name "a" and Value "b=c", "a=" gives
			/// a null Value, and "=x" gives an empty Name.
			/// </summary>
			public static TransitPRJ.PRJItem CreateFromLine(string line)
			{
				if (line == null || !line.Contains("="))
				{
					throw new ArgumentException("line");
				}
				int num = line.IndexOf('=');
				if (num == -1)
				{
					throw new ApplicationException("Value '" + line + "' is not a valid line in the PRJ file.");
				}
				return new TransitPRJ.PRJItem
				{
					Name = line.Substring(0, num),
					Value = ((num == line.Length - 1) ? null : line.Substring(num + 1))
				};
			}
			/// <summary>
			/// A null or empty value prints as "Name=", so a parsed "a=" line round-trips to the
			/// same text.
			/// </summary>
			public override string ToString()
			{
				return this.Name + "=" + (string.IsNullOrEmpty(this.Value) ? "" : this.Value);
			}
		}
	}
}
