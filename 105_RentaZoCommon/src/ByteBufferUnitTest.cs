/*
 * Pushes the same sequence of values of every supported kind through an in-memory ByteBuffer and
 * through a file-backed ByteBufferWithStream. It then moves back to the skip-region header and
 * checks that skipping lands on a valid position. Nothing is read back or compared, so a test
 * fails only if a write or the skip check throws.
 */
using System;
using System.IO;
using RentaZo.Common.Utils;
using RentaZo.Common.Interfaces;
using System.Security.Cryptography;

namespace RentaZo.Common
{
    [Microsoft.VisualStudio.TestTools.UnitTesting.TestClass]
    public class ByteBufferUnitTest
    {
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void TestByteBuffer()
        {
            // The initial size exceeds the roughly 2.1 KB written, so this buffer never
            // reallocates during the test.
            testMethod(new ByteBuffer(ByteBuffer.COMPACT_SERIALIZATION_BUFF_SIZE));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void TestByteBufferWithStream()
        {
            string filePath;
            using (IOHelper.GetTempFileForScope(out filePath))
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                testMethod(new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.ReadWrite));
            }
        }

        private void testMethod(ByteBuffer b)
        {
            b.Write2ByteUint(123);
            b.Write3ByteInt(234);
            b.Write3ByteUint(345);
            b.Write4ByteUint(456);
            b.Write8ByteUint(567);
            b.WriteByte(6);
            b.WriteDateTime(new DateTime(2011, 7, 25, 13, 20, 12, DateTimeKind.Utc));
            b.WriteFloat(78.9f);
            b.WriteGUID(new Guid("2AEF77E5-434B-43DA-AEF7-421A1FB9E2CD"));
            b.WriteInt(890);
            b.WriteUint(999);
            int skipRegionStart = b.StartSkipBytesRegion();
            byte[] random = new byte[2048];
            for (int i = 0; i < random.Length; i++)
                random[i] = (byte)i;
            b.Write(random);
            b.EndSkipBytesRegion(skipRegionStart);
            b.WriteString("string");

            // This moves to the 3-byte length written by StartSkipBytesRegion; reading it yields
            // 2048, so the end position is just past the header plus 2048, where WriteString
            // began.
            b.Position = skipRegionStart;

            int endPosition = b.GetSkipRegionEndPosition();
            b.SkipToEndOfSkipRegion(endPosition);
        }

    }
}
