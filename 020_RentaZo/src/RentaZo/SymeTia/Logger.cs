/*
 * Appends lines, each stamped with the current time, to the file whose path is given at
 * construction. If the file is missing, it first creates it with a header line. Any failure is
 * written to the console and is not thrown to the caller.
 */
using System;
using System.IO;
using System.Text;

namespace RentaZo.SymeTia
{
    public class Logger
    {
        private string logFilePath;
        public Logger(string logFilePath)
        {
            this.logFilePath = logFilePath;
        }

        public void WriteLog(string logMessage)
        {
            try
            {
                // The file is created and closed here before the append below reopens it, so the
                // header is always the first line of a new file.
                if (!File.Exists(logFilePath))
                {
                    using (FileStream fs = File.Create(logFilePath))
                    {
                        Byte[] title = new UTF8Encoding(true).GetBytes("Log File Created on " + DateTime.Now.ToString() + "\n");
                        fs.Write(title, 0, title.Length);
                    }
                }
                using (StreamWriter w = File.AppendText(logFilePath))
                {
                    w.WriteLine(string.Format("{0}: {1}", DateTime.Now, logMessage));
                }
            }
            catch (Exception ex)
            {
                // Swallowing the exception means a failed log write never stops the caller's work.
                Console.WriteLine("An error occurred while writing to the log file: " + ex.Message);
            }
        }

    }
}
