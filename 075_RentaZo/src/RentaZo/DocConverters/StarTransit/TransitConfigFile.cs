using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Linq;

namespace RentaZo.DocConverters.StarTransit
{
  /// <summary>
  /// This class represents an INI file with its sections + items.
  /// It does not implement comments, double section names, etc. 
  /// Only simple 'key=value' items. 
  /// Item names are NOT case-sensitive.
  /// </summary>
  class TransitConfigFile
  {
    /// <summary>
    /// Represents an INI file section.
    /// </summary>
    public class ConfigSection
    {
      public string Name;

      public List<ConfigItem> Items = new List<ConfigItem>();

      /// <summary>
      /// Lookup compares names lowercased with the invariant culture, so "FileFormat" and
      /// "fileformat" match. The setter replaces the last matching item or appends when none
      /// matches.
      /// </summary>
      public ConfigItem this[String name]
      {
        get
        {
          foreach (var item in Items)
          {
            if (item.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
              return item;
          }

          return null;
        }

        set
        {
          int idx = -1;
          for (int i = 0; i < Items.Count; i++)
          {
            if (Items[i].Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
              idx = i;
          }

          if (idx != -1)
            Items[idx] = value;
          else
            Items.Add(value);
        }
      }

      public bool HasItem(String name)
      {
        foreach (var item in Items)
        {
          if (item.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            return true;
        }

        return false;
      }

      /// <summary>
      /// Only the first item with a matching name is checked; an item holding an empty string
      /// counts the same as one holding null.
      /// </summary>
      public bool HasItemWithNotNullValue(String name)
      {
        foreach (var item in Items)
        {
          if (item.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            return !string.IsNullOrEmpty(item.Value);
        }

        return false;
      }


      /// <summary>
      /// Ensures an item and returns its reference. (Creates a new item if it wasn't existing.)
      /// </summary>
      public ConfigItem EnsureHasItemAndGet(String name)
      {
        foreach (var item in Items)
        {
          if (item.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            return item;
        }

        ConfigItem newItem = new ConfigItem();
        newItem.Name = name;
        Items.Add(newItem);
        return newItem;
      }

      /// <summary>
      /// Needs at least "[x]": a line shorter than three characters throws ArgumentException, and a
      /// line not wrapped in brackets throws ApplicationException.
      /// </summary>
      public static ConfigSection CreateFromLine(string line)
      {
        if (line == null || line.Length < 3)
          throw new ArgumentException("line");

        if (line[0] != '[' || line[line.Length - 1] != ']')
          throw new ApplicationException("Value '" + line + "' is not a valid item in the PRF file.");

        ConfigSection section = new ConfigSection();
        section.Name = line.Substring(1, line.Length - 2);
        return section;
      }

      public override string ToString()
      {
        return "[" + Name + "]";
      }
    }

    /// <summary>
    /// Represents an INI file item (a key=value entry).
    /// </summary>
    public class ConfigItem
    {
      public string Name;

      private string value;
      public virtual string Value
      {
        get
        {
          return value;
        }
        set
        {
          this.value = value;
        }
      }

      /// <summary>
      /// Splits at the first '=', so "A=b=c" gives name "A" and value "b=c". A line ending in '='
      /// stores a null value rather than an empty one.
      /// </summary>
      public void CreateFromLine(string line)
      {
        if (String.IsNullOrEmpty(line) || !line.Contains("="))
          throw new ArgumentException("line");

        int idx = line.IndexOf('=');
        if (idx == -1)
          throw new ApplicationException("Value '" + line + "' is not a valid line in the PRJ file.");

        Name = line.Substring(0, idx);
        // It's possible that the value is null. For example FileFormat=
        if (idx == line.Length - 1)
          Value = null;
        else
          Value = line.Substring(idx + 1);
      }

      public override string ToString()
      {
        // Null and empty values both write as "Name=", so a null read from "FileFormat=" writes
        // back unchanged.
        return Name + "=" + (String.IsNullOrEmpty(Value) ? "" : Value);
      }
    }

    /// <summary>
    /// This class deals with the way Transit PRJ files store a bunch of values in one item,
    /// separated by '|' characters.
    /// </summary>
    public class PRJFileItem : ConfigItem
    {
      public string[] Parts;

      /// <summary>
      /// Reading joins Parts with '|'; e.g. Parts {"a","b"} gives "a|b". Parts is set only through
      /// the setter, so reading a fresh item before any value is set dereferences null. Setting
      /// null stores a single empty part, so it reads back as an empty string.
      /// </summary>
      public override string Value
      {
        get
        {
          string result = "";
          foreach (var part in Parts)
            result += part + "|";

          // Drops the trailing '|' added by the loop; an empty Parts array would make this a
          // Substring of length -1.
          return result.Substring(0, result.Length - 1);
        }
        set
        {
          Parts = (value ?? "").Split('|');
        }
      }


    }


    /// <summary>
    /// Sections keep file order, and duplicate names are possible after parsing; lookups return the
    /// first match.
    /// </summary>
    List<ConfigSection> Sections = new List<ConfigSection>();

    /// <summary>
    /// Creates an empty TransitConfigFile instance.
    /// </summary>
    public TransitConfigFile()
    {

    }

    /// <summary>
    /// Creates a TransitConfigFile instance and parses the connected stream.
    /// </summary>
    public TransitConfigFile(Stream s, bool parseAsPRJFile)
    {
      ParseFromStream(s, parseAsPRJFile);
    }

    /// <summary>
    /// Finds a section by name and provides access to it for read-write operations.
    /// </summary>
    public ConfigSection this[String name]
    {
      get
      {
        foreach (var section in Sections)
        {
          if (section.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            return section;
        }

        return null;
      }

      set
      {
        int idx = -1;
        for (int i = 0; i < Sections.Count; i++)
        {
          if (Sections[i].Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            idx = i;
        }

        if (idx != -1)
          Sections[idx] = value;
        else
          Sections.Add(value);

      }
    }

    /// <summary>
    /// Determines whether the configuration file has a section with the given name.
    /// </summary>
    public bool HasSection(String name)
    {
      foreach (var section in Sections)
      {
        if (section.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Ensures that a sections exists and returns its reference. Creates a new section if needed.
    /// </summary>
    public ConfigSection EnsureHasItemAndGet(String name)
    {
      foreach (var section in Sections)
      {
        if (section.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture))
          return section;
      }

      ConfigSection sec = new ConfigSection();
      sec.Name = name;
      Sections.Add(sec);
      return sec;
    }

    /// <summary>
    /// Parses a connected stream and builds the in-memory model.
    /// </summary>
    public void ParseFromStream(Stream s, bool parseAsPRJFile)
    {
      try
      {
        // Encoding.Default is used both here and in WriteToStream, so reading and writing use the
        // same code page. Disposing the reader also closes the caller's stream.
        using (StreamReader sr = new StreamReader(s, Encoding.Default))
        {
          ConfigSection currentSection = null;

          while (!sr.EndOfStream)
          {
            string line = sr.ReadLine();

            // Same shape test as ConfigSection.CreateFromLine, so that call never throws for a
            // line that passes here.
            if (line.Length > 2 && line[0] == '[' && line[line.Length - 1] == ']')
            {
              currentSection = ConfigSection.CreateFromLine(line);
              Sections.Add(currentSection);
            }
            else if (line.Contains("=") && currentSection != null)
            {
              // The name check is case-sensitive, unlike the lookups, so only a section named
              // exactly "Files" gets '|'-split items.
              if (parseAsPRJFile && currentSection.Name == "Files") // special handling for PRJ files.
                currentSection.Items.Add(new PRJFileItem());
              else
                currentSection.Items.Add(new ConfigItem());

              // The item is added before it parses, so if parsing fails the item is already in the
              // list; the whole parse then fails as one ApplicationException.
              currentSection.Items[currentSection.Items.Count - 1].CreateFromLine(line);
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new ApplicationException("Could not parse PRJ file.", ex);
      }
    }

    /// <summary>
    /// Exports the in-memory model to the provided stream. (I.e. writes the INI file to the connected stream.)
    /// </summary>
    public void WriteToStream(Stream s)
    {
      // The writer is flushed but not disposed, so the caller's stream stays open. The model
      // writes only sections and items; comments and any text outside a section are not kept.
      StreamWriter sw = new StreamWriter(s, Encoding.Default);
      foreach (var section in Sections)
      {
        sw.WriteLine(section.ToString());
        foreach (var item in section.Items)
          sw.WriteLine(item.ToString());
      }

      sw.Flush();
    }

  }
}
