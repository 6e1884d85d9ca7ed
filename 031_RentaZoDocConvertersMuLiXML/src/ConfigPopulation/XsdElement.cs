/*
 * Describes a schema element by its name, its type, and the attribute and attribute-group names
 * attached to it, with duplicates ignored on insert. QualifyNames turns prefixed names into
 * URI-qualified ones. UpdateAttributeList then pulls in attributes from the element's type and
 * from its attribute groups by asking a list of XsdPreprocessor providers. LocalName and NsAbbrev
 * are the shared name splitters that the sibling schema classes also call.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiXML.ConfigPopulation
{
  class XsdElement : IXsdToken
  {
    public string Name { get; set; }
    public string Type { get; set; }
    private List<string> attnames = new List<string>();
    public void AddAttribute(string attname)
    {
      if (attnames.Contains(attname)) return;
      attnames.Add(attname);
    }
    internal string[] Attributes { get { return attnames.ToArray(); } }

    private List<string> attgroupnames = new List<string>();
    public void AddAttributeGroup(string attgroupname)
    {
      if (attgroupnames.Contains(attgroupname)) return;
      attgroupnames.Add(attgroupname);
    }

    internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
    {
      string abbrev = NsAbbrev(Name);
      if (abbrev == "")
        Name = defaultNamespace + ":" + Name;
      else if (abbrev2URI.ContainsKey(abbrev))
        Name = abbrev2URI[abbrev] + ":" + LocalName(Name);
      else
        Name = LocalName(Name);
      // Type may be absent, so it is qualified only when set; Name has no such guard.
      if(Type!=null)
      {
        abbrev = NsAbbrev(Type);
      if (abbrev == "")
        Type = defaultNamespace + ":" + Type;
      else if (abbrev2URI.ContainsKey(abbrev))
        Type = abbrev2URI[abbrev] + ":" + LocalName(Type);
      else
        Type = LocalName(Type);
      }
      for (int i = 0; i < attnames.Count; i++)
      {
        abbrev = NsAbbrev(attnames[i]);
        if (abbrev == "")
          attnames[i] = defaultNamespace + ":" + attnames[i];
        else if (abbrev2URI.ContainsKey(abbrev))
          attnames[i] = abbrev2URI[abbrev] + ":" + LocalName(attnames[i]);
        else
          attnames[i] = LocalName(attnames[i]);
      }
      for (int i = 0; i < attgroupnames.Count; i++)
      {
        abbrev = NsAbbrev(attgroupnames[i]);
        if (abbrev == "")
          attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
        else if (abbrev2URI.ContainsKey(abbrev))
          attgroupnames[i] = abbrev2URI[abbrev] + ":" + LocalName(attgroupnames[i]);
        else
          attgroupnames[i] = LocalName(attgroupnames[i]);
      }
    }

    /// <summary>
    /// Splits at the last colon: "a:b:c" gives "c". A name with no colon comes back whole, because
    /// LastIndexOf returns -1 and the substring then starts at 0.
    /// </summary>
    internal static string LocalName(string name)
    {
      return name.Substring(name.LastIndexOf(':') + 1);
    }

    internal static string NsAbbrev(string name)
    {
      // A name with no colon yields an empty string, which QualifyNames reads as a request to use
      // the default namespace.
      if (name.LastIndexOf(":") == -1) return "";
      return name.Substring(0, name.LastIndexOf(':'));
    }

    /// <summary>
    /// The type step runs first so that group names copied from the type are expanded by the second
    /// loop. For each name, the first provider that knows it wins. Groups referenced inside a group
    /// are not followed, because only g.Attnames is read.
    /// </summary>
    internal void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
    {
      if (!string.IsNullOrEmpty(Type))
      {
        foreach (XsdPreprocessor xsdPro in nameProviders)
        {
          XsdType t = xsdPro.GetXsdType(Type);
          if (t != null)
          {
            foreach (string attname in t.Attnames)
              AddAttribute(attname);
            foreach (string attgroupname in t.AttGroups)
              AddAttributeGroup(attgroupname);
            break;
          }
        }
      }
      // Only attnames changes inside this loop, so iterating attgroupnames while calling
      // AddAttribute does not alter the collection being enumerated.
      foreach (string attgroupname in attgroupnames)
      {
        foreach (XsdPreprocessor xsdPro in nameProviders)
        {
          XsdAttributeGroup g = xsdPro.GetXsdAttriguteGroup(attgroupname);
          if (g != null)
          {
            foreach (string attname in g.Attnames)
              AddAttribute(attname);
            break;
          }
        }
      }
    }
  }
}
