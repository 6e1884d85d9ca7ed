/*
 * Pairs a language string with a list of resource names and stores both as given. The list is kept
 * by reference, so later edits by the caller show through.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class ResourceNamesWithLanguage
  {
    public ResourceNamesWithLanguage(string language, List<string> resourceNames)
    {
      Language = language;
      ResourceNames = resourceNames;
    }

    [DataMember]
    public string Language { get; private set; }

    [DataMember]
    public List<string> ResourceNames { get; private set; }
  }
}
