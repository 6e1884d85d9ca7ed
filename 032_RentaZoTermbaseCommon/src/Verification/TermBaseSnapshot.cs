/*
 * Static entry points that turn an ITermBase into a TBSnapshot, compare two snapshots into a
 * TBSnapshotDiff, and serialise a snapshot as canonical JSON. Capture delegates to SnapshotCapture
 * and Compare to SnapshotCompare. Hash and WriteCanonicalJson encode the same CanonicalJson text
 * as UTF-8, so the hash equals SHA-256 over the bytes written to the sink.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RentaZo.Termbase.Common.Verification
{
    public static class TermBaseSnapshot
    {
        public static TBSnapshot Capture(ITermBase tb, SnapshotOptions options = null, IProgress<SnapshotProgress> progress = null)
        {
            if (tb == null)
                throw new ArgumentNullException("tb");
            // A null options argument is replaced with default SnapshotOptions, so callers may
            // omit it.
            if (options == null)
                options = new SnapshotOptions();

            SnapshotCapture capture = new SnapshotCapture(tb, options, progress);
            return capture.Run();
        }

        public static TBSnapshotDiff Compare(TBSnapshot a, TBSnapshot b)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (b == null)
                throw new ArgumentNullException("b");

            TBSnapshotDiff diff = new TBSnapshotDiff();
            // Run fills the new diff in place rather than returning one.
            SnapshotCompare.Run(a, b, diff);
            return diff;
        }

        public static TBSnapshotDiff CompareTermBases(ITermBase a, ITermBase b, SnapshotOptions options = null)
        {
            // Both bases are captured with the same options, and no progress is reported. A null
            // base throws from Capture before any comparison runs.
            TBSnapshot snapA = TermBaseSnapshot.Capture(a, options);
            TBSnapshot snapB = TermBaseSnapshot.Capture(b, options);
            return TermBaseSnapshot.Compare(snapA, snapB);
        }

        public static string Hash(TBSnapshot snapshot)
        {
            if (snapshot == null)
                throw new ArgumentNullException("snapshot");

            string json = CanonicalJson.Write(snapshot);
            byte[] utf8 = Encoding.UTF8.GetBytes(json);

            using (SHA256 sha = SHA256.Create())
            {
                byte[] hashBytes = sha.ComputeHash(utf8);
                // Each of the 32 hash bytes becomes two lowercase hex digits, giving a
                // 64-character string. For example, byte 0x0A appends "0a".
                StringBuilder sb = new StringBuilder(hashBytes.Length * 2);
                for (int i = 0; i < hashBytes.Length; i++)
                    sb.Append(hashBytes[i].ToString("x2", CultureInfo.InvariantCulture));
                return sb.ToString();
            }
        }

        public static void WriteCanonicalJson(TBSnapshot snapshot, Stream sink)
        {
            if (snapshot == null)
                throw new ArgumentNullException("snapshot");
            if (sink == null)
                throw new ArgumentNullException("sink");

            string json = CanonicalJson.Write(snapshot);
            byte[] utf8 = Encoding.UTF8.GetBytes(json);
            // Writes the whole buffer without flushing or closing the stream, so the caller keeps
            // ownership of the sink.
            sink.Write(utf8, 0, utf8.Length);
        }
    }
}
