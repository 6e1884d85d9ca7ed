/*
 * Keeps one DateTime in a text file so it survives restarts, stored as DateTime.ToBinary written
 * in decimal. Reads fall back to DateTime.MinValue when the file is missing, empty or unparsable,
 * so callers can treat MinValue as never set.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RentaZo.FenneVia.Core
{
    public class PersistentTimestamp
    {
        private readonly string filePath;
        private readonly string parentPath;

        public PersistentTimestamp(string filePath)
        {
            // Resolved once; the setter recreates this directory if it has been removed.
            parentPath = Directory.GetParent(filePath).FullName;
            this.filePath = filePath;
        }

        public DateTime Value
        {
            // Both accessors lock on this instance, so reads and writes through one object don't
            // interleave; separate instances on the same file aren't coordinated.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                if (File.Exists(filePath))
                {
                    using (var sr = new StreamReader(filePath))
                    {
                        var text = sr.ReadToEnd();
                        if ((text == null) || (text.Length == 0))
                        {
                            return DateTime.MinValue;
                        }

                        try
                        {
                            return DateTime.FromBinary(long.Parse(text));
                        }
                        catch
                        {
                            return DateTime.MinValue;
                        }
                    }
                }

                return DateTime.MinValue;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (!Directory.Exists(parentPath))
                {
                    Directory.CreateDirectory(parentPath);
                }

                using (var sw = new StreamWriter(filePath, false))
                {
                    sw.Write(value.ToBinary());
                }
            }
        }
    }
}
