// Stand-in for Windows' netsh: its "http add urlacl url=<url> sddl=<sddl>" and "http delete urlacl url=<url>" commands,
// which the installer helper (045 CalroRa) runs to reserve and free the preview REST service's URL. Windows keeps URL
// reservations in the HTTP service's configuration; this stand-in keeps them in a file of its own,
// <ApplicationData>/netsh/urlacl.txt (under Mono $XDG_CONFIG_HOME/netsh/urlacl.txt, else ~/.config/netsh/urlacl.txt),
// a line a reservation: the URL, a tab, the SDDL. Messages and exit codes are netsh's: 0 when done, 1 with its error
// (183: the URL is reserved already; 2: no reservation of that URL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Netsh
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3 || !args[0].Equals("http", StringComparison.OrdinalIgnoreCase) || !args[2].Equals("urlacl", StringComparison.OrdinalIgnoreCase)
                || !(args[1].Equals("add", StringComparison.OrdinalIgnoreCase) || args[1].Equals("delete", StringComparison.OrdinalIgnoreCase)))
            {
                Console.WriteLine("The following command was not found: " + string.Join(" ", args) + ".");
                return 1;
            }
            bool add = args[1].Equals("add", StringComparison.OrdinalIgnoreCase);
            Dictionary<string, string> options = args.Skip(3).Select(a => a.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].ToLowerInvariant(), p => p[1]);
            string url;
            if (!options.TryGetValue("url", out url))
            {
                Console.WriteLine("The syntax supplied for this command is not valid. Check help for the correct syntax.");
                return 1;
            }

            string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "netsh", "urlacl.txt");
            List<string> reservations = File.Exists(store) ? File.ReadAllLines(store).ToList() : new List<string>();
            int index = reservations.FindIndex(line => line.Split('\t')[0].Equals(url, StringComparison.OrdinalIgnoreCase));
            if (add ? index >= 0 : index < 0)
            {
                Console.WriteLine(add ? "Url reservation add failed, Error: 183\nCannot create a file when that file already exists."
                    : "Url reservation delete failed, Error: 2\nThe system cannot find the file specified.");
                return 1;
            }
            string sddl;
            if (add)
                reservations.Add(url + "\t" + (options.TryGetValue("sddl", out sddl) ? sddl : ""));
            else
                reservations.RemoveAt(index);
            Directory.CreateDirectory(Path.GetDirectoryName(store));
            File.WriteAllLines(store, reservations);
            Console.WriteLine(add ? "URL reservation successfully added" : "URL reservation successfully deleted");
            return 0;
        }
    }
}
