/*
 * Provides helpers for polling work units. One helper copies the first file with a given extension
 * out of a zip result archive and throws when there is none. The other counts a poll and schedules
 * the next one, with the wait growing as the count rises.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using System.Globalization;


namespace RentaZo.Controls.WorkUnit.Util
{
    static class WorkUnitHelper
    {
        public static void ExtractResult(string zipFile, string extension, string targetPath)
        {
            bool found = false;

            
            using ( ZipFile zf = new ZipFile ( zipFile, null as StringCodec ) )
            {
                foreach ( ZipEntry ze in zf )
                {
                    CultureInfo ci = CultureInfo.InvariantCulture;
                    string entryExtension = Path.GetExtension ( ze.Name );

                    // Extensions are compared case-insensitively with the invariant culture. The
                    // argument must include the dot, because Path.GetExtension returns ".pdf", so
                    // "pdf" never matches.
                    if ( 0 == string.Compare ( entryExtension, extension, true, ci ) )
                    {
                        found = true;
                        using ( Stream zipStream = zf.GetInputStream ( ze ) )
                        {
                            // FileMode.Create overwrites any file that already exists at
                            // targetPath.
                            using ( FileStream fsOut = new FileStream ( targetPath, FileMode.Create, FileAccess.Write, FileShare.None ) )
                            {
                                IOHelper.CopyStreamToStream ( zipStream, fsOut );
                                // Only the first match is written: the break leaves the loop after
                                // the copy, and the using blocks still close both streams.
                                break;
                            }
                        }
                    }
                }
            }

            if ( !found )
                throw new Exception ( "The document is missing from the result file." );
        }

        public static void SetNextPollTime(ref int pollCounter, ref DateTime nextPollTime)
        {
            // The counter is incremented before the tier is chosen, so the new count decides the
            // wait. Counts 1 to 9 wait 10 s, 10 to 19 wait 20 s, 20 to 49 wait 30 s, and 50 or
            // more wait 60 s. For example, a counter of 9 becomes 10, which gives a 20 s wait.
            ++pollCounter;

            int delta;
            if (pollCounter < 10)
            {
                delta = 10; // 10 sec
            }
            else if (pollCounter < 20)
            {
                delta = 20;
            }
            else if (pollCounter < 50)
            {
                delta = 30;
            }
            else
            {
                delta = 60; // min 1 min
            }

            // The next poll time is in UTC, so compare it with DateTime.UtcNow.
            nextPollTime = DateTime.UtcNow.AddSeconds(delta);
        }
    }
}
