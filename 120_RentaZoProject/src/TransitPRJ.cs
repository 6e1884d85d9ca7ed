/*
 * Reads a PRJ project file into an in-memory list of sections and items. The file is laid out as
 * bracketed section headers, each followed by Name=Value lines. ParseFromStream builds the
 * structure line by line, passing the two kinds of line to PRJSection.CreateFromLine and
 * PRJItem.CreateFromLine. The indexers, HasSection, HasItem and HasItemWithNotNullValue then look
 * names up case-insensitively, lowering both sides with the invariant culture, and ToString on
 * both nested types gives back the line form each factory accepts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

namespace RentaZo.Project
{
    internal class TransitPRJ
    {
        public class PRJSection
        {
            public string Name;
            public List<PRJItem> Items = new List<PRJItem>();

            /// <summary>
            /// The getter returns the first item whose name matches ignoring case, or null. The
            /// setter replaces the last matching item, or appends when none match. With duplicates
            /// such as Lang=de followed by lang=fr, reading this["LANG"] gives Lang=de while
            /// assigning replaces lang=fr.
            /// </summary>
            public PRJItem this[string name]
            {
                get
                {
                    foreach (PRJItem item in this.Items)
                    {
                        if (item.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                        {
                            return item;
                        }
                    }
                    return null;
                }
                set
                {
                    int index = -1;
                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        if (this.Items[i].Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                        {
                            index = i;
                        }
                    }
                    if (index != -1)
                    {
                        this.Items[index] = value;
                    }
                    else
                    {
                        this.Items.Add(value);
                    }
                }
            }

            /// <summary>
            /// Uses the same case-insensitive match as the indexer and returns true at the first
            /// matching item.
            /// </summary>
            public bool HasItem(string name)
            {
                foreach (PRJItem item in this.Items)
                {
                    if (item.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Decides by the first matching item only. A line like Dir= was parsed to a null
            /// Value, so this returns false for it even though HasItem returns true.
            /// </summary>
            public bool HasItemWithNotNullValue(string name)
            {
                foreach (PRJItem item in this.Items)
                {
                    if (item.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                    {
                        return !String.IsNullOrEmpty(item.Value);
                    }
                }
                return false;
            }

            public static PRJSection CreateFromLine(string line)
            {
                // Rejects null and anything shorter than three characters, so "[]" fails here.
                // "[a]" is the shortest accepted line and gives the name a.
                if (line == null || line.Length < 3)
                {
                    throw new ArgumentException("line");
                }
                if ((line[0] != '[') || (line[line.Length - 1] != ']'))
                {
                    throw new ApplicationException("Value '" + line + "' is not a valid item in the PRF file.");
                }

                PRJSection newitem = new PRJSection();
                newitem.Name = line.Substring(1, line.Length - 2);
                return newitem;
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

            public static PRJItem CreateFromLine(string line)
            {
                if (line == null || !line.Contains("="))
                {
                    throw new ArgumentException("line");
                }
                // Splits at the first '=' only, so Path=C:\a=b gives Name Path and Value C:\a=b.
                // Neither side is trimmed, and a line like =x gives an empty name.
                int separatorpos = line.IndexOf('=');
                if (separatorpos == -1)
                {
                    throw new ApplicationException("Value '" + line + "' is not a valid line in the PRJ file.");
                }

                PRJItem newitem = new PRJItem();
                newitem.Name = line.Substring(0, separatorpos);
                if (separatorpos == line.Length - 1)
                    newitem.Value = null; // empty value is null so that the default value coming with the NewProjectConfig is not overridden.
                else
                    newitem.Value = line.Substring(separatorpos + 1);
                return newitem;
            }

            public override string ToString()
            {
                // Writes a null or empty Value as nothing after '='. Key= read by CreateFromLine
                // has a null Value and is written back as Key=.
                return this.Name + "=" + (string.IsNullOrEmpty(this.Value) ? "" : this.Value);
            }
        }

        /// <summary>
        /// Holds the sections in file order. ParseFromStream appends to it directly, so repeated
        /// section names and repeated calls add new sections rather than merging into existing
        /// ones.
        /// </summary>
        private List<PRJSection> Sections = new List<PRJSection>();

        /// <summary>
        /// Follows the same lookup rules as PRJSection's item indexer: the first case-insensitive
        /// match on get; on set, the last match is replaced or a new section appended.
        /// </summary>
        public PRJSection this[string name]
        {
            get
            {
                foreach (PRJSection section in this.Sections)
                {
                    if (section.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                    {
                        return section;
                    }
                }
                return null;
            }
            set
            {
                int index = -1;
                for (int i = 0; i < this.Sections.Count; i++)
                {
                    if (this.Sections[i].Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                    {
                        index = i;
                    }
                }
                if (index != -1)
                {
                    this.Sections[index] = value;
                }
                else
                {
                    this.Sections.Add(value);
                }
            }
        }

        public bool HasSection(string name)
        {
            foreach (PRJSection section in this.Sections)
            {
                if (section.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
                {
                    return true;
                }
            }
            return false;
        }

        public void ParseFromStream(Stream s)
        {
            // Reads with Encoding.Default, the platform's default encoding. Disposing the reader
            // also closes the caller's stream.
            using (StreamReader sr = new StreamReader(s, Encoding.Default))
            {
                PRJSection currentSection = null;
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // A line counts as a section when it is longer than two characters and
                    // bracketed at both ends, which is exactly what PRJSection.CreateFromLine
                    // accepts, so that call cannot throw here. A line "[]" is not a section and,
                    // having no '=', is skipped.
                    if ((line.Length > 2) && (line[0] == '[') && (line[line.Length-1] == ']'))
                    {
                        //This is a section name.
                        currentSection = PRJSection.CreateFromLine(line);
                        this.Sections.Add(currentSection);
                    }
                    else if (line.Contains("="))
                    {
                        //This is an item.
                        if (currentSection != null)
                        {
                            // Items that appear before the first section header are dropped, since
                            // no section exists to hold them. Lines matching neither form, such as
                            // blank lines, are ignored.
                            currentSection.Items.Add(PRJItem.CreateFromLine(line));
                        }
                    }
                }
            }
        }
    }
}
