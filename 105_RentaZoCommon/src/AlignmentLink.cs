namespace RentaZo.Common {
using System;

/// <summary>
/// A set of related segements among the source and target docuemnts.
/// </summary>
[Serializable]
public class AlignmentLink {
    /// <summary>
    /// Index of the segment in the source document, if applicable.
    /// </summary>
    public int SourceIndex = 0;

    /// <summary>
    /// Index of the segment in the target document, if applicable.
    /// </summary>
    public int TargetIndex = 0;

    /// <summary>
    /// Confidence of qhile proces of getting the link. Arbitiratry metric.
    /// </summary>
    public float Confidence;

    /// <summary>
    /// Type of the aligment.
    /// </summary>
    public AlignmentLinkType Type;
    /// <summary>One side missing (-1): an insertion (225's alignment screen).</summary>
    public bool Lonely { get { return SourceIndex == -1 || TargetIndex == -1; } }
    /// <summary>A one-sided link the aligner made (225's alignment screen).</summary>
    public bool OneAuto { get { return Lonely && (Type == AlignmentLinkType.AutoOrdinary || Type == AlignmentLinkType.AutoInsertion); } }

    /// <summary>
    /// Builds a link with -1 marking a missing side. At least one index must be set. KeepOrderUser
    /// links must have both indices set. Only exactly -1 is rejected, so other negative values
    /// pass.
    /// </summary>
    public AlignmentLink(int sourceIndex, int targetIndex, AlignmentLinkType type, float confidence) {
        if (sourceIndex == -1 && targetIndex == -1)
            throw new Exception("One of source and target indeces must be non-negative.");
        if (type == AlignmentLinkType.KeepOrderUser) {
            if (sourceIndex == -1 || targetIndex == -1)
            {
                throw new Exception("In KeepOrderUser type alignment links both source and target segment indices must be set.");
            }
        }
        this.SourceIndex = sourceIndex;
        this.TargetIndex = targetIndex;
        this.Type = type;
        this.Confidence = confidence;
    }

    /// <summary>
    /// Uses a confidence of 0.
    /// </summary>
    public AlignmentLink(int sourceIndex, int targetIndex, AlignmentLinkType type):this(sourceIndex, targetIndex, type, 0f){
    }

    /// <summary>
    /// Parameterless constructor for serialization; it skips the index checks, so both indices are
    /// 0.
    /// </summary>
    public AlignmentLink() {
    }

    public override string ToString() {
        return String.Format("s: {0},  t: {1},  l: {2}", this.SourceIndex, this.TargetIndex, this.Type);
    }
}
}
