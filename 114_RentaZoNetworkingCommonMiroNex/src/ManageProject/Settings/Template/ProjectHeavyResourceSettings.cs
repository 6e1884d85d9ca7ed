/*
 * Groups the project's translation memories, one ProjectTMGroup per language, with plain name
 * lists for TBs and LiveDocs as a serializable settings block.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class ProjectHeavyResourceSettings
  {
    /// <summary>
    /// Parameter names differ from the properties they fill: msByLanguages goes to TMsByLanguages
    /// and bs goes to TBs. All three lists are kept by reference.
    /// </summary>
    public ProjectHeavyResourceSettings(List<ProjectTMGroup> msByLanguages, List<string> bs, List<string> liveDocs)
    {
      TMsByLanguages = msByLanguages;
      TBs = bs;
      LiveDocs = liveDocs;
    }

    [DataMember]
    public List<ProjectTMGroup> TMsByLanguages { get; private set; }

    [DataMember]
    public List<string> TBs { get; private set; }

    [DataMember]
    public List<string> LiveDocs { get; private set; }
  }
}
