using ProtoBuf;

namespace RentaZo.Networking.Common.Model.LQA
{
  /// <summary>
  /// The object containing the statistics of the project.
  /// </summary>
  [ProtoContract]
  public class ProjectLqaStatisticsDto
  {
    /// <summary>
    /// The name of the project.
    /// </summary>
    [ProtoMember(1)]
    public string ProjectName { get; set; }

    /// <summary>
    /// The number of files in the project
    /// </summary>
    [ProtoMember(2)]
    public int NumberOfFiles { get; set; }

    /// <summary>
    /// The number of the files, which had been checked and passed, the lqa checking process.
    /// </summary>
    [ProtoMember(3)]
    public int NumberOfPassedFiles { get; set; }

    /// <summary>
    /// The number of the files, which had been checked during the lqa checking process.
    /// </summary>
    [ProtoMember(4)]
    public int NumberOfReviewedFiles { get; set; }

    /// <summary>
    /// The number of files in the project failed.
    /// </summary>
    [ProtoMember(5)]
    public int NumberOfFailedFiles { get; set; }

    /// <summary>
    /// The number of lqa models assigned to the project.
    /// </summary>
    [ProtoMember(6)]
    public int NumberOfLqaModels { get; set; }
  }
}
