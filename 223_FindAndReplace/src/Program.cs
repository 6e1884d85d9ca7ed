/*
 * Entry point: passes the command-line arguments to ArgumentParser.Parse, calls Execute on the
 * result and returns that integer as the process exit code. Any exception reaching Main is printed
 * with the usage text and gives -1.
 */
using FindAndReplace.Utility;
using System;

namespace FindAndReplace
{
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                return ArgumentParser.Parse(args).Execute();
            }
            catch (ArgumentParsingException e)
            {
                // Argument errors print only the message, because the usage text that follows
                // shows the correct forms.
                Console.WriteLine($"Error - {e.Message}\n");
                usageInfo();
                return -1;
            }
            catch (Exception e)
            {
                // Any other error also prints its stack trace before the usage text.
                Console.WriteLine($"Error - {e.Message}\n{e.StackTrace}\n");
                usageInfo();
                return -1;
            }
        }

        private static void usageInfo() {
            Console.WriteLine("Usage:\n");
            Console.WriteLine("FindAndReplace.exe /m UseCase ConfigPath InputFilePath OutputFilePath [encoding] [/log:logFilePath]");
            Console.WriteLine("\tTo use in rentaZo.\n");
            Console.WriteLine("FindAndReplace.exe { /f | /fr } UseCase ConfigPath ConvertPath [encoding] [/log:logFilePath]");
            Console.WriteLine("\tTo use to convert files in a folder.");
            Console.WriteLine("\t\t/f - only the files in the top directory");
            Console.WriteLine("\t\t/fr - find and convert files recursively\n");
            Console.WriteLine("Default encoding is utf-8.\nThe list of supported encodings is available at https://msdn.microsoft.com/en-us/library/system.text.encoding(v=vs.110).aspx#Anchor_5");
        }
    }
}
