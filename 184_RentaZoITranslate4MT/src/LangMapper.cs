/*
 * Translates between the host's language codes and the service's codes using a tab-separated table
 * embedded in the assembly. The table is loaded once, when Instance is first read. In each row,
 * the second cell is the service code and the third is the host code; both directions are kept in
 * dictionaries, and a lookup that finds nothing returns null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.ITranslate4MT
{
    /// <summary>
    /// Maps RentaZo's access to language codes to plugin's access to language codes.
    /// </summary>
    internal class LangMapper
    {
        private static LangMapper instance;

        private Dictionary<string, string> plugin2RentaZo = new Dictionary<string, string>();
        private Dictionary<string, string> rentaZo2Plugin = new Dictionary<string, string>();

        private LangMapper()
        {
            Assembly    asmMyself;
            const string resName = "RentaZo.ITranslate4MT.langcodes.txt";
            Stream       streamResource = null;
            StreamReader readerStream   = null;

            asmMyself = Assembly.GetExecutingAssembly();

            try
            {
                streamResource = asmMyself.GetManifestResourceStream(resName);
                readerStream   = new StreamReader(streamResource, true);

                string line;
                while((line = readerStream.ReadLine()) != null)
                {
                    string[] cells = line.Split(new char[] { '\t' });
                    // Rows with fewer than three cells, and rows whose third cell is "nnn", are
                    // skipped; when a code repeats, the last row wins in that direction.
                    if(cells.Length < 3) continue;
                    if(cells[2] == "nnn") continue;

                    plugin2RentaZo[cells[1]] = cells[2];
                    rentaZo2Plugin[cells[2]] = cells[1];
                }
            }
            finally
            {
                if(readerStream != null)    readerStream.Dispose();
                if(streamResource != null)  streamResource.Dispose();
            }
        }

        public static LangMapper Instance
        {
            get
            {
                if(instance == null)
                    instance = new LangMapper();
                return instance;
            }
        }

        public string GetPluginCodeFromRentaZo(string rentaZoCode)
        {
            string shortCode = rentaZoCode;

            // Host codes longer than three characters are cut to their first three before lookup,
            // so "xxxYY" is looked up as "xxx"; shorter codes are used as they are.
            if(rentaZoCode.Length > 3)
                shortCode = rentaZoCode.Substring(0, 3);

            if(!rentaZo2Plugin.ContainsKey(shortCode)) return null;
            return rentaZo2Plugin[shortCode];
        }

        public string GetRentaZoCodeFromPlugin(string pluginCode)
        {
            if(!plugin2RentaZo.ContainsKey(pluginCode)) return null;
            return plugin2RentaZo[pluginCode];
        }
    }
}
