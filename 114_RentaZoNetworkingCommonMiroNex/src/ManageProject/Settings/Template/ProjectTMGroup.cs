/*
 * Pairs a language string with the translation memories used for it. Each memory is given by name
 * plus a master flag and a working flag, and ProjectHeavyResourceSettings keeps a list of these
 * groups.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class ProjectTMGroup
  {
    public ProjectTMGroup(string language, List<ProjectTMInfo> ms)
    {
      Language = language;
      TMs = ms;
    }

    [DataMember]
    public string Language { get; private set; }

    [DataMember]
    public List<ProjectTMInfo> TMs { get; private set; }
  }

  [DataContract]
  public class ProjectTMInfo
  {
    /// <summary>
    /// IsMaster and IsWorking are independent flags. Nothing here checks how many memories in a
    /// group carry either flag.
    /// </summary>
    public ProjectTMInfo(string name, bool isMaster, bool isWorking)
    {
      Name = name;
      IsMaster = isMaster;
      IsWorking = isWorking;
    }

    [DataMember]
    public string Name { get; private set; }

    [DataMember]
    public bool IsMaster { get; private set; }

    [DataMember]
    public bool IsWorking { get; private set; }
  }
}
