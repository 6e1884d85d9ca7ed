using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// An error or warning notice on a segment: which info provider made it (GeneratorId), its code,
    /// and whether the user ignores it. Two notices are equal when provider and code match.
    /// </summary>
    public class SegmentInfo : ICompactSerializer
    {
        public int GeneratorId;
        public int Code;
        public bool Ignore;
        // The problem's short name that the importers attach for display (120's TwoColumRtfErrorWarningRecorder, 177's XLIFF policies); not saved with the notice.
        public string ProblemName;
        // The segment and the document the notice belongs to (242's older CollectionAccessor/TranslationDocData bind them); not saved with the notice.
        public System.Guid SegmentId;
        public System.Guid TranslationDocId;
        // The row and kind the older resolve list shows (120's older ResolveErrorWarningDocument, RentaZo.Project.Legacy, and
        // ResolveErrorsWarningsController.AddToSegmentInfoCollection set and read them); not saved with the notice.
        public SegmentInfoDisplayData DisplayData;

        public int DisplayRowNumber
        {
            get { return DisplayData.rowNumber; }
        }

        public enum SegmentInfoType
        {
            Error, Warning
        }

        public class SegmentInfoDisplayData
        {
            public int rowNumber;
            public SegmentInfoType type;
            public SegmentInfoDisplayData(int row, SegmentInfoType kind) { rowNumber = row; type = kind; }
        }

        public SegmentInfo Clone()
        {
            return (SegmentInfo)MemberwiseClone();
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.Write3ByteUint(GeneratorId);
            buf.Write3ByteUint(Code);
            buf.WriteByte(Ignore ? (byte)1 : (byte)0);
        }

        public void CompactLoad(ByteBuffer buf)
        {
            GeneratorId = (int)buf.Read3ByteUint();
            Code = (int)buf.Read3ByteUint();
            Ignore = buf.ReadByte() != 0;
        }

        public override bool Equals(object obj)
        {
            SegmentInfo other = obj as SegmentInfo;
            return other != null && other.GeneratorId == GeneratorId && other.Code == Code;
        }

        public override int GetHashCode()
        {
            return GeneratorId * 100003 + Code;
        }
    }
}
