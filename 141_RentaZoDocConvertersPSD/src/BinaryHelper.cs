/*
 * Static file helpers that all go through DocConverterFileSystem.Default: dumping a byte array,
 * copying the head or the tail of a file, appending text lines or a separator line to a text file,
 * writing a TDTA node's children, picking an unused text file name and emptying a directory.
 * GoToNextOccurrence is the one stream helper, and it scans a reader forward one byte at a time
 * for a four-character word.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.PSD
{
    internal class BinaryHelper
    {
        public static void WriteBytes(byte[] bytes, string path)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            // Create truncates an existing file, so writing fewer bytes than it held leaves
            // no old tail in place.
            using (var outfile = fileSystem.FileStream.New(path, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    w.Write(bytes);
                }
            }
        }

        /// <summary>
        /// Tries each start offset in turn: it reads 4 chars and returns on a match, leaving the
        /// reader just after the word; otherwise it steps to one byte past the previous start.
        /// ReadChars decodes with the reader's encoding, so the word is matched as characters, not
        /// raw bytes.
        /// </summary>
        public static void GoToNextOccurrence(BEBinaryReader reader, string word)
        {
            char[] charc = null;
            long firstPosition = reader.Position;
            // At the end of the stream ReadChars yields fewer than 4 chars, the position moves
            // past Length, BytesToEnd turns negative and the loop exits to the throw.
            while (reader.BytesToEnd >= 0)
            {
                long readerPosition = reader.Position;
                reader.Position = readerPosition;
                try
                {
                    charc = reader.ReadChars(4);
                }
                catch (Exception)
                {
                    throw;
                }
                if (word == new string(charc)) { return; }
                reader.Position = readerPosition + 1;
            }
            throw new Exception("Warp descriptor not found");
        }

        /// <summary>
        /// Copies at most n bytes from the start of copyFrom, and a shorter source gives a shorter
        /// copy; n is cast to int.
        /// </summary>
        public static void CopyFirstNBytes(string copyFrom, string copyTo, long n)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(copyTo, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    using (var infile = fileSystem.FileStream.New(copyFrom, FileMode.Open))
                    {
                        using (BinaryReader r = new BinaryReader(infile))
                        {
                            byte[] bytes = r.ReadBytes((int)n);
                            w.Write(bytes);
                        }
                    }
                }
            }
        }


        public static void Diffbinary()
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            byte[] bytes1 = null;
            byte[] bytes2 = null;
            using (var infile = fileSystem.FileStream.New("first50", FileMode.Open))
            {
                using (BinaryReader r = new BinaryReader(infile))
                {
                    bytes1 = r.ReadBytes(50);
                }
            }
            using (var infile = fileSystem.FileStream.New("first50enyem", FileMode.Open))
            {
                using (BinaryReader r = new BinaryReader(infile))
                {
                    bytes2 = r.ReadBytes(50);
                }
            }

            for (int i = 0; i < 50; i++)
            {
                var c1 = bytes1[i];
                var c2 = bytes2[i];
            }
        }

        /// <summary>
        /// Copies everything from offset n to the end of copyFrom into copyTo, replacing any
        /// earlier content of copyTo.
        /// </summary>
        public static void CopyFromFirstNBytes(string copyFrom, string copyTo, long n)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(copyTo, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    using (var infile = fileSystem.FileStream.New(copyFrom, FileMode.Open))
                    {
                        using (BinaryReader r = new BinaryReader(infile))
                        {
                            // Seek to the desired position
                            r.BaseStream.Position = n;
                            // Read all bytes after the desired position
                            byte[] bytes = r.ReadBytes((int)(r.BaseStream.Length - n));
                            // Write the remaining bytes to the destination file
                            w.Write(bytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// File.AppendText creates the file if it does not exist, and each call adds one line
        /// ending in the platform newline.
        /// </summary>
        public static void AppendLineToFile(string line, string filepath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.File.AppendText(filepath))
            {
                outfile.WriteLine(line);
            }
        }

        public static void AppendSeparatorToFile(string filepath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.File.AppendText(filepath))
            {
                outfile.WriteLine("--------------------------------------------------------------------");
            }
        }

        public static void ReadSomeRawBytes(string filename)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var infile = fileSystem.FileStream.New(filename, FileMode.Open))
            {
                using (BinaryReader r = new BinaryReader(infile))
                {
                    var bytes = r.ReadBytes(20);
                }
            }
        }

        public static void WriteSomeRawBytes(string filename)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(filename, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    // A plain BinaryWriter is used here, so each string goes out with its 7-bit
                    // encoded length prefix ahead of the UTF-8 bytes.
                    w.Write(" ");
                    w.Write("|");
                    w.Write("/Document");
                }
            }
        }

        /// <summary>
        /// Only the node's children are exported, in order; the node's own data is not written.
        /// </summary>
        public static void WriteTDTANode(TdtaNode node, string filename)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(filename, FileMode.Create))
            {
                using (BEBinaryWriter w = new BEBinaryWriter(outfile))
                {
                    foreach (var child in node.Children)
                    {
                        child.Export(w);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first name that does not exist, trying basename_.txt, then basename_2.txt,
        /// basename_3.txt and so on; for example, with x_.txt and x_2.txt present the result is
        /// x_3.txt. Checking the name and later creating the file are separate steps.
        /// </summary>
        public static string GetNextAvailableName(string basename)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            bool isAvailable = false;
            int counter = 1;
            string newPath = basename + "_.txt";
            while (!isAvailable)
            {
                if (!fileSystem.File.Exists(newPath))
                {
                    isAvailable = true;
                }
                else
                {
                    counter++;
                    newPath = basename + "_" + counter.ToString() + ".txt";
                }
            }

            return newPath;
        }

        /// <summary>
        /// Directory.GetFiles lists only the files directly in dirpath, so subdirectories and their
        /// contents are left in place.
        /// </summary>
        public static void DeleteFilesInDir(string dirpath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            string[] files = fileSystem.Directory.GetFiles(dirpath);
            foreach (var file in files)
            {
                fileSystem.File.Delete(file);
            }
        }
    }
}
