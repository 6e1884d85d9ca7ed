using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
    /// <summary>
    /// protobuf-net writes these enum values as numbers, so changing a value breaks data that has
    /// already been serialized. Append new members with new numbers.
    /// </summary>
    [ProtoContract]
    public enum CorpusHitSourcesDto
    {
        /// <summary>
        /// The source is Xbench alignment that was run automatically at the time of import.
        /// </summary>
        [ProtoEnum]
        AlignmentAuto = 0,
        /// <summary>
        /// The source is Xbench alignment that was run manually.
        /// </summary>
        [ProtoEnum]
        AlignmentManual = 1,
        /// <summary>
        /// The source is bilingual files of unconfirmed translation. The translation is automatically produced.
        /// </summary>
        [ProtoEnum]
        BiLingUnconfirmed = 2,
        /// <summary>
        /// The source is bilingual files of confirmed translation.
        /// </summary>
        [ProtoEnum]
        BiLingConfirmed = 3,
        /// <summary>
        /// The source is bilingual files of proofread translation.
        /// </summary>
        [ProtoEnum]
        BiLingProofread = 4,
        /// <summary>
        /// The source is monolingual files.
        /// </summary>
        [ProtoEnum]
        MonoLing = 5,
        /// <summary>
        /// The source is Cross alignment that run manually.
        /// </summary>
        [ProtoEnum]
        AlignmentCross = 6
    }
}
