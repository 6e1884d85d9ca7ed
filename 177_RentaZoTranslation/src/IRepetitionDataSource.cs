/*
 * Exposes a document's Guid and target language and writes its data compactly into a ByteBuffer.
 */
using System;

using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    public interface IRepetitionDataSource
    {
        string TargetLang { get; }

        Guid DocumentGuid { get; }

        void CompactSave(ByteBuffer buf);
    }
}
