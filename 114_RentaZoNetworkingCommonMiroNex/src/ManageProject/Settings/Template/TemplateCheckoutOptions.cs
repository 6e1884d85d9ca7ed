/*
 * Records twelve boolean checkout choices for a template: offline TM/TB copies, the project TM and
 * TB, copies of TM, TB and LiveDocs, links to remote TM, TB and LiveDocs, split/join permission,
 * the skeleton for final export and a preview in the local copy.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class TemplateCheckoutOptions
  {
    /// <summary>
    /// All twelve parameters are bool, so swapping two of them at a call site still compiles. Named
    /// arguments keep each value on its intended property.
    /// </summary>
    public TemplateCheckoutOptions(bool createOfflineTMTBCopies, bool includeProjectTM, bool includeProjectTB, bool includeCopyOfTM, bool includeCopyOfTB, bool includeCopyOfLiveDocs, bool linkRemoteTM, bool linkRemoteTB, bool linkRemoteLiveDocs, bool canSplitJoin, bool includeSkeletonForFinalExport, bool includePreviewInLocalCopy)
    {
      // The flags are stored independently and none is checked against another. A combination such
      // as both including a copy of the TM and linking the remote TM is accepted as given.
      CreateOfflineTMTBCopies = createOfflineTMTBCopies;
      IncludeProjectTM = includeProjectTM;
      IncludeProjectTB = includeProjectTB;
      IncludeCopyOfTM = includeCopyOfTM;
      IncludeCopyOfTB = includeCopyOfTB;
      IncludeCopyOfLiveDocs = includeCopyOfLiveDocs;
      LinkRemoteTM = linkRemoteTM;
      LinkRemoteTB = linkRemoteTB;
      LinkRemoteLiveDocs = linkRemoteLiveDocs;
      CanSplitJoin = canSplitJoin;
      IncludeSkeletonForFinalExport = includeSkeletonForFinalExport;
      IncludePreviewInLocalCopy = includePreviewInLocalCopy;
    }

    [DataMember]
    public bool CreateOfflineTMTBCopies { get; private set; }

    [DataMember]
    public bool IncludeProjectTM { get; private set; }

    [DataMember]
    public bool IncludeProjectTB { get; private set; }

    [DataMember]
    public bool IncludeCopyOfTM { get; private set; }

    [DataMember]
    public bool IncludeCopyOfTB { get; private set; }

    [DataMember]
    public bool IncludeCopyOfLiveDocs { get; private set; }

    [DataMember]
    public bool LinkRemoteTM { get; private set; }

    [DataMember]
    public bool LinkRemoteTB { get; private set; }

    [DataMember]
    public bool LinkRemoteLiveDocs { get; private set; }

    [DataMember]
    public bool CanSplitJoin { get; private set; }

    [DataMember]
    public bool IncludeSkeletonForFinalExport { get; private set; }

    [DataMember]
    public bool IncludePreviewInLocalCopy { get; private set; }
  }
}
