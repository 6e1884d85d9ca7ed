/*
 * Copies a byte range from the source verbatim, with no length prefix of its own, in bounded
 * chunks so that no single array exceeds the chunk size.
 */
namespace RentaZo.DocConverters.PSD
{
    public class SimplePSDSection : PSDSection
    {
        public SimplePSDSection(long position, int i)
            : base(position, i)
        {
        }

        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            reader.Position = StartPos;
            int num = OriginalLength;
            while (num != 0)
            {
                // Chunks hold at most 100,000,000 bytes: 250,000,000 is copied as 100M, 100M and
                // 50M, and a zero length writes nothing.
                int num2 = ((num > 100000000) ? 100000000 : num);
                writer.Write(reader.ReadBytes(num2));
                num -= num2;
            }
        }

        public void Export(BEBinaryWriter writer, BEBinaryReader reader, ProgressInfo progressInfo)
        {
            reader.Position = StartPos;
            int num = OriginalLength;
            while (num != 0)
            {
                // Uses smaller chunks here and sets progress from the reader position after each
                // one.
                int num2 = ((num > 50000000) ? 50000000 : num);
                writer.Write(reader.ReadBytes(num2));
                num -= num2;
                progressInfo.SetProgressRatio(reader.GetPositionPercentage());
            }
        }
    }
}
